using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Services
{
    /// <summary>
    /// The zone service of the door communication lines.
    /// </summary>
    public interface IDcsLineService : IZoneService
    {
        IDcsLineModel GetMainLine();
    }
}
