using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Services
{
    /// <summary>
    /// The system settings service of door communication.
    /// </summary>
    public interface IDoorCommunicationSystemSettingsService : ISystemSettingsService
    {
    }
}
