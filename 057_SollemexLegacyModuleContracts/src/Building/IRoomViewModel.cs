/*
 * Describes a room view model that extends ITypedElement and restates many of the same base
 * interfaces. It adds a settable room subtype, commands for creating devices and channels, a
 * bool-returning device creation method and an action message method.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;
using System.ComponentModel;
using System.Windows.Input;

namespace Sollemex.LegacyModule.Contracts.Building
{
    public interface IRoomViewModel :
        ITypedElement,
        IDynamicViewModel,
        IViewModel,
        IDataErrorInfo,
        IDragSource,
        IDropTarget,
        IAutoSelectConsumer,
        ILocation,
        ILocationBase,
        IDetachable,
        IStructureItem,
        IPositionable,
        INotifyPropertyChanged,
        INotifyActionPerformed
    {
        /// <summary>
        /// Unlike SelectedRoomType on the side bar, this room type is not nullable, so every room
        /// has a value.
        /// </summary>
        TypedElementRoomSubTypeEnum RoomType { get; set; }

        ICommand CreateDeviceCommand { get; }

        ICommand CreateChannelCommand { get; }

        /// <summary>
        /// The target is typed as IRoomViewModel, so this overload only accepts rooms as message
        /// targets.
        /// </summary>
        void SetActionMessage(string resourceName, IRoomViewModel target);

        bool CreateDevice(IDeviceInfo deviceInfo);
    }
}
