/*
 * Exposes eight bitmaps from the assembly's embedded resource set; each property fetches its image
 * by a name matching the property through one shared ResourceManager.
 */
using System.Drawing;
using System.Resources;

namespace Alvovio.CCF.Controls.Properties
{
    /// <summary>The controls' images (Resources.resx).</summary>
    internal static class Resources
    {
        /// <summary>
        /// The base name must match the embedded resource's full name, or every lookup throws
        /// MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("Alvovio.CCF.Controls.Properties.Resources", typeof(Resources).Assembly);

        /// <summary>
        /// A name with no entry yields null, because casting null to Bitmap succeeds; an entry of
        /// another type throws InvalidCastException.
        /// </summary>
        private static Bitmap Image(string name) { return (Bitmap)resourceManager.GetObject(name); }

        /// <summary>
        /// Each getter repeats the lookup on every access.
        /// </summary>
        internal static Bitmap ouvalue { get { return Image("ouvalue"); } }
        internal static Bitmap ouname { get { return Image("ouname"); } }
        internal static Bitmap ouroot { get { return Image("ouroot"); } }
        internal static Bitmap ou_value { get { return Image("ou_value"); } }
        internal static Bitmap ou_name { get { return Image("ou_name"); } }
        internal static Bitmap ou_root { get { return Image("ou_root"); } }
        internal static Bitmap right_arrow { get { return Image("right_arrow"); } }
        internal static Bitmap left_arrow { get { return Image("left_arrow"); } }
    }
}
