/*
 * A project setting model for door communication application settings; it only passes the id on to
 * ProjectSettingModel and adds no state.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Models
{
    public class DoorCommunicationProjectSettingModel : ProjectSettingModel, IDoorCommunicationApplicationSettingsModel
    {
        public DoorCommunicationProjectSettingModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
