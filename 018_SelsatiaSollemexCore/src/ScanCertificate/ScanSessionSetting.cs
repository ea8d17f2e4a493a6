/*
 * Keeps the scan session value in the application settings entry ScanSessionData, reading an empty
 * or null entry back as null. Update only assigns the entry; this class does not call Save on the
 * settings.
 */
using Selsatia.Sollemex.Core.Contracts.ScanCertificate;

namespace Selsatia.Sollemex.Core.ScanCertificate
{
    /// <summary>
    /// Implements <see cref="IScanSessionSetting"/>.
    /// </summary>
    public class ScanSessionSetting : IScanSessionSetting
    {
        /// <inheritdoc cref="IScanSessionSetting.ScanSessionData"/>
        public string ScanSessionData => string.IsNullOrEmpty(Universal.Properties.Settings.Default.ScanSessionData) ? null : Universal.Properties.Settings.Default.ScanSessionData;

        /// <inheritdoc cref="IScanSessionSetting.Update"/>
        public void Update(string sessionData)
        {
            Universal.Properties.Settings.Default.ScanSessionData = sessionData;
        }
    }
}
