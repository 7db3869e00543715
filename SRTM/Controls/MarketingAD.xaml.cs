using System.Windows.Controls;

namespace SRTM.Controls
{
    /// <summary>
    /// Interaction logic for MarketingAD.xaml
    /// </summary>
    public partial class MarketingAD : UserControl
    {
        /// <summary>
        /// Only loads the XAML, which holds the webContent control.
        /// </summary>
        public MarketingAD()
        {
            InitializeComponent();
        }
    }
}
