using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models
{
    /// <summary>
    /// The door communication system settings of a project (implemented by the DoorCommunication
    /// module's DoorCommunicationProjectPartModel).
    /// </summary>
    public interface IDoorCommunicationSystemSettingsModel : ISystemSettingsModel
    {
        bool UseKnx { get; set; }
    }
}
