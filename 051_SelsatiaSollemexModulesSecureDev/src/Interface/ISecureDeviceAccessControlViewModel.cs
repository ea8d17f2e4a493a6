/*
 * Exposes whether SDA is configured, read-only, plus the editable device name, authorization key
 * name and auto-connect flag.
 */
namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface
{
    public interface ISecureDeviceAccessControlViewModel
    {
        bool IsSdaConfigured { get; }

        string SdaDeviceName { get; set; }

        string SdaAuthorizationKeyName { get; set; }

        bool ConnectAutomaticToSda { get; set; }
    }
}
