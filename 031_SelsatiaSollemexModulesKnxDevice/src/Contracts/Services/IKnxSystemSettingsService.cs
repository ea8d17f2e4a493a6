using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.KnxDevices.Contracts.Services
{
    /// <summary>
    /// Gives access to the KNX system settings of the current project.
    /// </summary>
    public interface IKnxSystemSettingsService : ISystemSettingsService
    {
    }
}
