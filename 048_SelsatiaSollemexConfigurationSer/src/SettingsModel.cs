/*
 * Exposes user settings for the configuration service client, reading and writing the
 * application's stored settings and saving after each change. ServiceUri and the integration-test
 * URI are cached lazily. Their setters accept only absolute URIs and keep the stored list of known
 * service URIs in step. ServiceUris is a snapshot taken at construction, and AddNewUrl appends to
 * both that snapshot and the stored list.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient
{
    using System;
    using System.Linq;

    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Interfaces.Core;

    public class SettingsModel : ISettingsModel
    {
        /// <summary>
        /// Static, so every instance shares the cached service URI; it is filled on the first read
        /// that finds it empty.
        /// </summary>
        private static string serviceUri;

        private string serviceUriForIntegrationTests;

        public SettingsModel()
        {
            // Reload runs first so the ServiceUris snapshot below reflects what is currently
            // stored.
            Universal.Properties.Settings.Default.Reload();
            this.ServiceUris = new SelsatiaObservableCollection<string>(Universal.Properties.Settings.Default.ServiceUris.OfType<string>());
        }

        public string UserName
        {
            get
            {
                return Universal.Properties.Settings.Default.UserName;
            }

            set
            {
                Universal.Properties.Settings.Default.UserName = value;
                Universal.Properties.Settings.Default.Save();
            }
        }

        public DataPointDisplayStyleEnum DataPointDisplayStyle
        {
            get
            {
                // Enum.Parse needs the stored string to be a member name of
                // DataPointDisplayStyleEnum, otherwise it throws.
                return (DataPointDisplayStyleEnum)Enum.Parse(typeof(DataPointDisplayStyleEnum), Universal.Properties.Settings.Default.DataPointDisplayStyle);
            }

            set
            {
                Universal.Properties.Settings.Default.DataPointDisplayStyle = value.ToString();
                Universal.Properties.Settings.Default.Save();
            }
        }

        public SelsatiaObservableCollection<string> ServiceUris { get; }

        public string ServiceUri
        {
            get
            {
                if (string.IsNullOrEmpty(serviceUri))
                {
                    serviceUri = Universal.Properties.Settings.Default.ServiceUri;
                }

                return serviceUri;
            }

            set
            {
                // Null or non-absolute values, such as "host/path", are ignored. For a valid value
                // the URI is removed and then added again, so the stored list holds it once and it
                // ends up last.
                if (value != null && Uri.TryCreate(value, UriKind.Absolute, out var uri))
                {
                    Universal.Properties.Settings.Default.ServiceUris.Remove(uri.ToString());
                    Universal.Properties.Settings.Default.ServiceUri = uri.ToString();
                    Universal.Properties.Settings.Default.ServiceUris.Add(uri.ToString());
                    Universal.Properties.Settings.Default.Save();
                    serviceUri = value;
                }
            }
        }

        public string ServiceUriStringForIntegrationTests
        {
            get
            {
                if (string.IsNullOrEmpty(serviceUriForIntegrationTests))
                {
                    serviceUriForIntegrationTests = Universal.Properties.Settings.Default.ServiceUriForIntegrationTests;
                }

                return serviceUriForIntegrationTests;
            }

            set
            {
                // The same rules as the ServiceUri setter apply, and the integration-test URI also
                // joins the shared ServiceUris list.
                if (value != null && Uri.TryCreate(value, UriKind.Absolute, out var uri))
                {
                    Universal.Properties.Settings.Default.ServiceUris.Remove(uri.ToString());
                    Universal.Properties.Settings.Default.ServiceUriForIntegrationTests = uri.ToString();
                    Universal.Properties.Settings.Default.ServiceUris.Add(uri.ToString());
                    Universal.Properties.Settings.Default.Save();
                    serviceUriForIntegrationTests = value;
                }
            }
        }

        public string DeviceIdForDownloadReferenceProjectTest => Universal.Properties.Settings.Default.DeviceIdForDownloadReferenceProjectTest;

        public string DownloadExportFilePath => Universal.Properties.Settings.Default.DownloadExportFilePath;

        public Uri ServiceUriForIntegrationTests()
        {
            // If the stored string is null this throws ArgumentNullException. RelativeOrAbsolute
            // also accepts a relative stored value.
            return new Uri(this.ServiceUriStringForIntegrationTests, UriKind.RelativeOrAbsolute);
        }

        public void AddNewUrl(Uri uri)
        {
            if (uri == null)
            {
                return;
            }

            // The check compares by Uri.ToString, so an address already stored is neither added
            // again nor saved.
            if (!Universal.Properties.Settings.Default.ServiceUris.Contains(uri.ToString()))
            {
                Universal.Properties.Settings.Default.ServiceUris.Add(uri.ToString());
                Universal.Properties.Settings.Default.Save();
                this.ServiceUris.Add(uri.ToString());
            }
        }
    }
}
