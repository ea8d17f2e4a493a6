/*
 * Drag-and-drop payload for a device function, carrying the package id, function URN and channel
 * type id as strings, plus the owning physical device id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IDeviceFunctionTransferObject : ITransferObject
    {
        /// <summary>
        ///     Resolve later in the drop target.
        /// </summary>
        string DevicePackageId { get; }

        string FunctionUrn { get; }

        string ChannelTypeId { get; }

        IIdObject PhysicalDeviceId { get; }
    }
}
