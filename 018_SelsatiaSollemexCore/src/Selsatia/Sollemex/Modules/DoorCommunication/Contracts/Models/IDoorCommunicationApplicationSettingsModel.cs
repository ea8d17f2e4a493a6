using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models
{
    /// <summary>
    /// The door communication application settings ("DoorCommunicationSettings").
    /// </summary>
    public interface IDoorCommunicationApplicationSettingsModel : IApplicationSettingsModel
    {
    }
}
