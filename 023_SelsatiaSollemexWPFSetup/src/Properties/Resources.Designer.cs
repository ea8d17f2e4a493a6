using System.Globalization;
using System.Resources;

namespace Selsatia.Sollemex.WPFSetup.Properties
{
    /// <summary>
    /// The setup's strings, read from Resources.resx.
    /// </summary>
    internal static class Resources
    {
        private static ResourceManager resourceManager;

        internal static ResourceManager ResourceManager
        {
            get { return resourceManager ?? (resourceManager = new ResourceManager("Selsatia.Sollemex.WPFSetup.Properties.Resources", typeof(Resources).Assembly)); }
        }

        internal static CultureInfo Culture { get; set; }

        /// <summary>
        /// The licence's RTF file name in the License folder beside the assembly.
        /// </summary>
        internal static string LicenseFile { get { return ResourceManager.GetString("LicenseFile", Culture); } }

        internal static string SetupTitle { get { return ResourceManager.GetString("SetupTitle", Culture); } }

        internal static string ObvobexIsRunningMessage { get { return ResourceManager.GetString("ObvobexIsRunningMessage", Culture); } }

        internal static string FinishedMessage { get { return ResourceManager.GetString("FinishedMessage", Culture); } }
    }
}
