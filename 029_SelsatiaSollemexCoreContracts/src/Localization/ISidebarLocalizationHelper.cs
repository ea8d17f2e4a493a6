/*
 * Localized sidebar text: a scan app title for a device or component, a credentials label and a
 * help chapter per device type.
 */
namespace Selsatia.Sollemex.Core.Contracts.Localization
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface ISidebarLocalizationHelper
    {
        string GetScanAppTitle(IServiceObject deviceOrComponent);

        string GetDeviceCredentialsLabelText(string deviceType);

        string GetHelpChapter(string deviceType);
    }
}
