/*
 * Describes a device tile in the page management view. It is both a tree item and a drop target
 * and holds the device's logic page view models. It also exposes size flags, RAM and flash usage
 * percentages, and links back to its manager and model. Filtering, drop checks, action messages
 * and navigation commands are exposed as members.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System.Collections.Generic;
    using System.Windows.Input;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Types.DragDrop;
    using Sollemex.LogicModule.Editor.Models;

    public interface IDeviceTileViewModel : ITreeItem, Selsatia.Sollemex.Universal.Interfaces.DragDrop.IDropTarget
    {
        /// <summary>
        /// ChangeSizeCommand is settable, so the owner can replace the command after construction.
        /// </summary>
        ICommand ChangeSizeCommand { get; set; }

        string DeviceId { get; }

        string DragDropMessage { get; }

        bool IsDoubleTileSize { get; }

        bool IsPlayground { get; }

        bool IsStandardTileSize { get; }

        bool IsTripleTileSize { get; }

        IObservableCollection<ILogicPageViewModel> LogicPages { get; set; }

        LogicPageManagementViewModel Manager { get; set; }

        DeviceTileModel Model { get; set; }

        Prism.Commands.DelegateCommand<ITreeItem> PasteLogicPagesWithoutDataCommand { get; }

        double ScrollPosition { get; set; }

        /// <summary>
        /// TileSize is a settable int next to three read-only size flags; the interface itself does
        /// not link them, so implementations must keep them consistent.
        /// </summary>
        int TileSize { get; set; }

        double UsedRamInPercent { get; }

        double UsedFlashInPercent { get; }

        System.Windows.Input.ICommand NavigateToSelsatiaAppShop { get; }
        System.Windows.Input.ICommand GoToLicenseManagementCommand { get; }

        /// <summary>
        /// ApplyFilter takes the filter text, the selected tags and new suggestions together in one
        /// call.
        /// </summary>
        void ApplyFilter(string filter, IEnumerable<string> tags, IEnumerable<string> newSuggestions);

        /// <summary>
        /// Checks and handles if the operation is valid.
        /// If this returns false, operation should not be processed.
        /// </summary>
        /// <param name="operationRequest">The operation to drag to.</param>
        /// <returns>DragDropOperations that this ViewModel can perform. None if can't drop.</returns>
        DragDropOperations CanDrop(IDragDropOperationArgs operationRequest);

        void Dispose();

        string ToString();

        /// <summary>
        /// withDestination is passed per call, so the same element name can produce two message
        /// forms.
        /// </summary>
        void SetActionMessage(string elementName, bool withDestination);
    }
}
