/*
 * A code-built dialog that shows the product name in bold, the executing assembly's version, and
 * an OK button that closes the window.
 */
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace SRTM
{
    /// <summary>The About box: the product's name and version.</summary>
    public class AboutWindow : Window
    {
        public AboutWindow()
        {
            Title = "About";
            // The window sizes itself to the panel, and NoResize keeps that size fixed.
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // With both IsDefault and IsCancel set, Enter and Esc each press OK and so close the
            // window.
            Button ok = new Button { Content = "OK", IsDefault = true, IsCancel = true, Padding = new Thickness(15, 2, 15, 2), HorizontalAlignment = HorizontalAlignment.Right };
            ok.Click += (sender, e) => Close();
            StackPanel panel = new StackPanel { Margin = new Thickness(15) };
            panel.Children.Add(new TextBlock { Text = "Storage Response Time Monitor", FontWeight = FontWeights.Bold });
            panel.Children.Add(new TextBlock { Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version, Margin = new Thickness(0, 5, 0, 10) });
            panel.Children.Add(ok);
            Content = panel;
        }
    }

    /// <summary>What a tab is: IsDynamic for the tabs that the ad server's manifest adds.</summary>
    public class TabItemDescriptor
    {
        public bool IsDynamic { get; set; }
    }
}
