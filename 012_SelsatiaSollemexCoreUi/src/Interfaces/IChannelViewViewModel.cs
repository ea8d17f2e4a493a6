/*
 * Contract for a channel view's view model: a positionable structure item that can be dragged and
 * reports performed actions. It exposes its channel view model, a delete command and a size-change
 * command, with three flags for standard, double and triple tile size. DeleteChannelView accepts
 * any disposable repository type.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System;
using IViewModel = Selsatia.Sollemex.Core.Contracts.IViewModel;

namespace Selsatia.Sollemex.Core.Ui.Interfaces
{
    public interface IChannelViewViewModel : IViewModel, IStructureItem, IPositionable,INotifyActionPerformed,IDragSource
    {
        IChannelView Model { get; }

        ICommand DeleteCommand { get; }

        ICommand ChangeSizeCommand{ get; }

        bool IsStandardTileSize { get; }

        bool IsDoubleTileSize { get; }

        bool IsTripleTileSize { get; }

        void DeleteChannelView<T>(T repository) where T:IDisposable;

    }

}
