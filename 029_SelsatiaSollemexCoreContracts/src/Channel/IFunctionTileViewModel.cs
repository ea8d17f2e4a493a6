/*
 * Tile view model for one device function: wraps an IFunctionModel and its parent physical device,
 * and exposes tile size flags and a drag-drop message for dragging the tile.
 */
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.Channel
{
    public interface IFunctionTileViewModel : IStructureItem, IPositionable, INotifyActionPerformed, IDragSource, IViewModel, ISupportsChangeIcon
    {
        IFunctionModel Model { get; }

        ICommand ChangeSizeCommand { get; }

        /// <summary>
        /// Does the tile have standard size
        /// </summary>
        bool IsStandardTileSize { get; }
        /// <summary>
        /// Together with IsStandardTileSize, these flags describe the tile's size.
        /// </summary>
        bool IsDoubleTileSize { get; }
        bool IsTripleTileSize { get; }

        string DragDropMessage { get; }

        IPhysicalDeviceModel ParentDevice { get; }

        /// <summary>
        /// T is constrained only to IDisposable, so any disposable repository type can be passed.
        /// </summary>
        void DeleteFunction<T>(T repository) where T : IDisposable;
    }
}
