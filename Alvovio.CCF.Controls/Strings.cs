/*
 * Exposes two texts, each looked up by name in the assembly's Strings resources on every read.
 */
using System.Resources;

namespace Alvovio.CCF.Controls
{
    /// <summary>The controls' texts (Strings.resx).</summary>
    internal static class Strings
    {
        /// <summary>
        /// The base name must match the embedded resource's name, or lookups throw.
        /// </summary>
        private static readonly ResourceManager resourceManager = new ResourceManager("Alvovio.CCF.Controls.Strings", typeof(Strings).Assembly);

        internal static string domainNameInfoHeading { get { return resourceManager.GetString("domainNameInfoHeading"); } }
        internal static string DomainDiscoveryFailedStatusMessage { get { return resourceManager.GetString("DomainDiscoveryFailedStatusMessage"); } }
    }
}
