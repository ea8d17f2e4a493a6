using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models
{
    /// <summary>
    /// A door communication line: a zone of its own kind (implemented by the DoorCommunication
    /// module's DcsLineModel).
    /// </summary>
    public interface IDcsLineModel : IZoneModel
    {
    }
}
