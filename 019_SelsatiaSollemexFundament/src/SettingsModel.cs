/*
 * Exposes user options kept in Universal.Properties.Settings.Default. The constructor reloads the
 * stored values first, and most setters write their value and save at once. The active service URI
 * lives only in a static field shared by all instances. Confirmed version strings are kept in a
 * persisted string collection.
 */
namespace Selsatia.Sollemex.Fundament
{
    using System;
    using System.Collections.Specialized;
    using Universal.Collections;
    using Universal.Extensions;
    using Universal.Interfaces.Core;

    public class SettingsModel : ISettingsModel
    {
        /// <summary>
        /// Static and never saved, so every instance sees the same value and it is lost on restart.
        /// ServiceUris, by contrast, belongs to each instance.
        /// </summary>
        private static string serviceUri;
        private string serviceUriForIntegrationTests;

        public SettingsModel()
        {
            // Reload discards any unsaved in-memory values and rereads the stored ones.
            Universal.Properties.Settings.Default.Reload();
        }

        public string UserName
        {
            get => Universal.Properties.Settings.Default.UserName;
            set
            {
                Universal.Properties.Settings.Default.UserName = value;
                Universal.Properties.Settings.Default.Save();
            }
        }

        public DataPointDisplayStyleEnum DataPointDisplayStyle
        {
            // The value is stored as the enum member's name. Enum.Parse throws if the stored
            // string matches no member.
            get => (DataPointDisplayStyleEnum)Enum.Parse(
                    typeof(DataPointDisplayStyleEnum),
                    Universal.Properties.Settings.Default.DataPointDisplayStyle);
            set
            {
                Universal.Properties.Settings.Default.DataPointDisplayStyle = value.ToString();
                Universal.Properties.Settings.Default.Save();
            }
        }


        public SelsatiaObservableCollection<string> ServiceUris { get; } = new SelsatiaObservableCollection<string>();

        public string ServiceUri
        {
            get => serviceUri;
            set => serviceUri = value;
        }

        public string ServiceUriStringForIntegrationTests
        {
            get
            {
                // The value is read lazily, and read again from settings on each access while the
                // cached value is null or empty.
                if (string.IsNullOrEmpty(serviceUriForIntegrationTests))
                {
                    serviceUriForIntegrationTests = Universal.Properties.Settings.Default.ServiceUriForIntegrationTests;
                }

                return serviceUriForIntegrationTests;
            }

            set
            {
                if (value != null
                    && Uri.TryCreate(value, UriKind.Absolute, out var validatedServiceUrl))
                {
                    Universal.Properties.Settings.Default.ServiceUriForIntegrationTests = validatedServiceUrl.ToString();
                    Universal.Properties.Settings.Default.Save();
                    serviceUriForIntegrationTests = value;
                }
            }
        }

        public string DeviceIdForDownloadReferenceProjectTest => Universal.Properties.Settings.Default.DeviceIdForDownloadReferenceProjectTest;

        public string DownloadExportFilePath => Universal.Properties.Settings.Default.DownloadExportFilePath;

        public Uri ServiceUriForIntegrationTests()
        {
            // RelativeOrAbsolute accepts a stored value that is not absolute. A null value still
            // throws.
            return new Uri(ServiceUriStringForIntegrationTests, UriKind.RelativeOrAbsolute);
        }

        public void AddConfirmedObvobexVersionInfo(Version version)
        {
            // The stored collection is null until a version has first been confirmed, so it is
            // created on demand.
            if (Universal.Properties.Settings.Default.ConfirmedVersionInfo == null)
            {
                Universal.Properties.Settings.Default.ConfirmedVersionInfo = new StringCollection();
            }

            if (!IsObvobexVersionInfoConfirmed(version))
            {
                // The check above keeps duplicates out. Versions are compared by their
                // ToThreeSegmentsVersionString text, so two versions that produce the same text
                // count as one.
                Universal.Properties.Settings.Default.ConfirmedVersionInfo.Add(version.ToThreeSegmentsVersionString());
                Universal.Properties.Settings.Default.Save();
            }
        }

        public bool IsObvobexVersionInfoConfirmed(Version version)
        {
            // Returns false when no collection has been stored yet.
            return Universal.Properties.Settings.Default.ConfirmedVersionInfo?.Contains(version.ToThreeSegmentsVersionString()) ?? false;
        }
    }
}
