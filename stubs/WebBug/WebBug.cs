// Stand-in for the client of the vendor's marketing and ad server (WebBug), compiled into SRTM.
// That server is an ad service and is not here: there is no manifest (HasManifest stays false), so
// there are no action or tab items and no images, and nothing is ever sent.
using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace SRTM
{
    public static class WebBug
    {
        public enum TextRelation { Overlay, ImageRightOfText, ImageLeftOfText, ImageAboveText, ImageBelowText }

        public class WebAction
        {
            public string Title { get; set; }
            public string Url { get; set; }
        }

        public class TabInfo
        {
            public DateTime LastUpdated { get; set; }
            public string Url { get; set; }
        }

        public class WebImage
        {
            public BitmapImage Image { get; set; }
            public TextRelation TextRelation { get; set; }
        }

        public static bool HasManifest { get; private set; }

        public static Dictionary<string, WebAction> ActionItems { get; } = new Dictionary<string, WebAction>();

        public static Dictionary<string, TabInfo> TabItems { get; } = new Dictionary<string, TabInfo>();

        /// <summary>Would fetch the manifest from the ad server; there is none here.</summary>
        public static void Initialize()
        {
            HasManifest = false;
        }

        public static WebImage GetImage(string name)
        {
            return new WebImage { Image = null, TextRelation = TextRelation.Overlay };
        }

        public static void PerformShareAction(string action)
        {
        }

        public static void SendShareCounts()
        {
        }
    }
}
