/*
 * A DCS line zone model that adds nothing to ZoneModel but its IDcsLineModel type, which the DCS
 * line parser checks for.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Models
{
    public class DcsLineModel : ZoneModel, IDcsLineModel
    {
        public DcsLineModel(IIdObject idObject)
            : base(idObject)
        {
        }
    }
}
