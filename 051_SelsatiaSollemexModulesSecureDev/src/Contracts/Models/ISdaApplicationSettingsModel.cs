using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models
{
    /// <summary>
    /// The secure device access application settings ("SecureDeviceAccessSettings") of a project.
    /// </summary>
    public interface ISdaApplicationSettingsModel : IApplicationSettingsModel
    {
    }
}
