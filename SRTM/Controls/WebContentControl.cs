using System;
using System.Windows.Controls;

namespace SRTM.Controls
{
    /// <summary>A web page inside the window: the browser control and the page it loads.</summary>
    public class WebContentControl : UserControl
    {
        public readonly WebBrowser wbBrowser = new WebBrowser();

        public WebContentControl()
        {
            Content = wbBrowser;
        }

        public void LoadUrl(string url)
        {
            wbBrowser.Navigate(new Uri(url));
        }
    }
}
