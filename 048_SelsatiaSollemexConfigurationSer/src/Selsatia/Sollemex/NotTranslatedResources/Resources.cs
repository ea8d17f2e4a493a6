using System.IO;

namespace Selsatia.Sollemex.NotTranslatedResources
{
    /// <summary>
    /// Texts that are not translated, each the content of a data file embedded under its file name:
    /// the REST data model of the configuration service (Selsatia.Service.RestDataModel.xml, the
    /// service's own file) and the files of this folder.
    /// </summary>
    public static class Resources
    {
        private static string restDataModel;

        public static string Selsatia_Service_RestDataModel => restDataModel ?? (restDataModel = Read("Selsatia.Service.RestDataModel.xml"));

        public static string TileviewDefinition => Read("TileviewDefinition.xml");

        public static string ProjectValidatorContextConfiguration => Read("ProjectValidatorContextConfiguration.xml");

        public static string TimeZones => Read("TimeZones.xml");

        public static string SystemAndApplicationDependencies => Read("SystemAndApplicationDependencies.xml");

        public static string Releases => Read("Releases.xml");

        public static string ExtensionPackageFeatures => Read("ExtensionPackageFeatures.xml");

        public static string TerminalMapping => Read("TerminalMapping.xml");

        public static string DeviceSettings => Read("DeviceSettings.xml");

        public static string AlarmSystemComponentsPool => Read("AlarmSystemComponentsPool.xml");

        public static string AlarmSystemComponentsPoolAlternative => Read("AlarmSystemComponentsPoolAlternative.xml");

        public static string BusScanReportAsText => Read("BusScanReportAsText.txt");

        public static string BusScanRowTemplateAsText => Read("BusScanRowTemplateAsText.txt");

        /// <summary>
        /// Help chapters behind the device-credentials label of the device sidebar: the sidebar's own chapter (device properties).
        /// </summary>
        public static string DeviceCredentialsLabelHyperlink => "main/Devices/DevicemanagerProperties.htm#DeviceManagerProperties";

        public static string DeviceCredentialsLabelHyperlink_InitialDevicePassword => DeviceCredentialsLabelHyperlink;

        internal static string Read(string name)
        {
            using (var stream = typeof(Resources).Assembly.GetManifestResourceStream(name))
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
