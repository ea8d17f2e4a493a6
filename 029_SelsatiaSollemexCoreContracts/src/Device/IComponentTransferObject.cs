using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    /// <summary>
    /// Drag and drop payload for a component taken from the catalog.
    /// </summary>
    public interface IComponentTransferObject : ITransferObject
    {
        /// <summary>
        ///     Resolve later in the drop target.
        /// </summary>
        string DevicePackageId { get; }

        string ComponentUrn { get; }

        /// <summary>
        /// Identifies the hardware unit the dropped component belongs to.
        /// </summary>
        string HardwareId { get; }

        string Name { get; }
    }
}
