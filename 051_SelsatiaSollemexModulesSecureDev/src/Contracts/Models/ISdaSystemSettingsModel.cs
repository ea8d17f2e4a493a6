using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models
{
    /// <summary>
    /// The secure device access system settings of a project: whether remote access is active, the connector and its key.
    /// </summary>
    public interface ISdaSystemSettingsModel : ISystemSettingsModel
    {
        bool IsSdaActive { get; set; }

        bool SdaAutoConnect { get; set; }

        string SdaShortConnectorId { get; set; }

        string SdaAuthorizationKey { get; set; }

        string SdaAuthorizationKeyName { get; set; }

        string SdaDeviceName { get; set; }
    }
}
