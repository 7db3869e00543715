/*
 * A control holding one hyperlink. A click opens RateLink through Process.Start, so the shell's
 * default handler for that link runs.
 */
using System;
using System.Diagnostics;
using System.Windows.Controls;
using System.Windows.Documents;

namespace SRTM.Controls
{
    /// <summary>The "rate this" link, opening RateLink in the browser.</summary>
    public class MarketingSharePopUp : UserControl
    {
        private readonly Hyperlink link = new Hyperlink(new Run("Rate this tool"));

        public string RateLink { get; set; }

        public MarketingSharePopUp()
        {
            link.Click += (sender, e) =>
            {
                // A null or empty RateLink makes the click do nothing.
                if (!String.IsNullOrEmpty(RateLink))
                    Process.Start(RateLink);
            };
            Content = new TextBlock(link);
        }
    }
}
