using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;

namespace Selsatia.Sollemex.Core.Contracts.Device.ViewModel
{
    /// <summary>
    /// Device tile view model; it joins drag and drop, weak event listening, structure, positioning
    /// and action notification.
    /// </summary>
    public interface IDeviceViewModel : IDropTarget, IDragDropInfo, IDragSource, IWeakEventListenerHost, IViewModel, INotifyPropertyChanged, IStructureItem, IPositionable, INotifyActionPerformed
    {
        IPhysicalDeviceModel Model { get; }
        /// <summary>
        /// Command, that toggles the width of the device in some steps between 1 to 3, so a tile's width will be between 245 to 735 pixel.
        /// This will effect in to one-, two- or three-column visual representations.
        /// </summary>
        ICommand ChangeSizeCommand { get; }
        /// <summary>
        /// Only one of these three flags is true at a time, matching a width of 1, 2 or 3 steps.
        /// </summary>
        bool IsStandardTileSize { get; }
        bool IsDoubleTileSize { get; }
        bool IsTripleTileSize { get; }
        /// <summary>
        /// Connection state of the device, bound to the tile.
        /// </summary>
        ConnectionState ConnectionState { get; }
        IZoneModel SelectedSecurityArea { get; }
        /// <summary>
        /// Text for the change password action, shown next to the command below it.
        /// </summary>
        string ChangeDevicePasswordString { get; }
        ICommand ChangeDevicePasswordCommand { get; }
        /// <summary>
        /// Gets the command for navigating the device to the firmware settings.
        /// </summary>
        ICommand NavigateToFirmwareSettingsCommand { get; }
        /// <summary>
        /// Gets a string shown in the tooltip for navigating the device to the firmware settings.
        /// </summary>
        string NavigateToFirmwareSettingsString { get; }
    }
}
