using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Services
{
    /// <summary>
    /// The system settings service of secure device access.
    /// </summary>
    public interface ISdaSystemSettingsService : ISystemSettingsService
    {
    }
}
