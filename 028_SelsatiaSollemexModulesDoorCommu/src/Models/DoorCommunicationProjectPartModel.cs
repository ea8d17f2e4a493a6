/*
 * A project part model for the door communication system settings. The constructor sets the Dcs
 * system type and a fixed display entity name, and leaves KNX use switched off until a caller sets
 * UseKnx.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Models
{
    public class DoorCommunicationProjectPartModel : ProjectPartModel, IDoorCommunicationSystemSettingsModel
    {
        public DoorCommunicationProjectPartModel(IIdObject idObject)
            : base(idObject)
        {
            this.SystemType = SystemTypeEnum.Dcs;
            this.EntityName = "Door Communication System Settings";
            this.UseKnx = false;
        }

        public bool UseKnx{get; set;}
    }
}
