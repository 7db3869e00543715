/*
 * Gives typed access to the tasks page's bitmaps and status strings. Each one is fetched by name
 * from the embedded ImageResources resource set every time its property is read. The strings come
 * from the current UI culture's resources when those exist.
 */
using System.Drawing;
using System.Resources;

namespace Alvovio.Wizards.CommonPages
{
    /// <summary>The tasks page's images and status texts (ImageResources.resx).</summary>
    internal static class ImageResources
    {
        /// <summary>
        /// The base name must match the embedded resource's full name, or else every lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("Alvovio.Wizards.CommonPages.ImageResources", typeof(ImageResources).Assembly);

        internal static Bitmap progress_ani { get { return (Bitmap)resourceManager.GetObject("progress_ani"); } }
        internal static Bitmap bulletImage { get { return (Bitmap)resourceManager.GetObject("bulletImage"); } }
        internal static Bitmap crossMarkImage { get { return (Bitmap)resourceManager.GetObject("crossMarkImage"); } }
        internal static Bitmap tickMarkImage { get { return (Bitmap)resourceManager.GetObject("tickMarkImage"); } }
        internal static string Started { get { return resourceManager.GetString("Started"); } }
        internal static string Successful { get { return resourceManager.GetString("Successful"); } }
        internal static string Failed { get { return resourceManager.GetString("Failed"); } }
    }
}
