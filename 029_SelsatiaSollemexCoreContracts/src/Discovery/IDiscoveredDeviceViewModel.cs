/*
 * View model contract for one discovered device. It exposes the device's model and connection
 * state, a set of display strings, and a visibility flag. It also takes part in drag and drop and
 * raises property-change notification. Through Children and IsExpanded it can show nested entries
 * as an expandable tree.
 */
using Selsatia.Sollemex.Core.Contracts.DragDrop;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
    public interface IDiscoveredDeviceViewModel : IDragSource, IDragDropInfo, INotifyPropertyChanged, ITaggedObject
    {
        IDiscoveredDeviceModel Model { get; }
        ConnectionState ConnectionState { get; }

        string DeviceInformation { get; }
        string DescriptionType { get; }
        string DescriptionLogicalDeviceName { get; }
        string DescriptionProductName { get; }
        string DescriptionIpAddress { get; }
        string DescriptionMacAddress { get; }
        string DescriptionFirmwareVersion { get; }

        bool IsVisible { get; }
        string FirmwareVersionShort { get; }

        bool IsExpanded { get; set; }
        string LocalizedDeviceState { get; set; }
        /// <summary>
        /// The collection is untyped, so this contract does not fix the element type of the child
        /// entries.
        /// </summary>
        IObservableCollection Children { get; }
    }
}
