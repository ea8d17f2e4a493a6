/*
 * Describes the view model that manages logic pages across device tiles. It navigates through
 * Prism, acts as tile container and drop target, and exposes selection, filtering and tags,
 * property editing state and commands. Page operations come in Can and action pairs for create,
 * copy, delete and paste. Page drops are checked with CanDropLogicPage before ExecuteDropLogicPage
 * runs for a target device.
 */
namespace Sollemex.LogicModule.Editor.ViewModels
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Input;
    using Prism.Regions;
    using Selsatia.Sollemex.Universal.Interfaces.Helper;
    using Selsatia.Sollemex.Universal.Collections;
    using Prism.Commands;
    using Selsatia.Sollemex.Universal.Interfaces.DragDrop;

    public interface ILogicPageManagementViewModel : INavigationAware, ITileContainerViewModel, IDropTarget,INotifyPropertyChanged
    {
        bool IsSidebarExpanded { get; }

        ICommand AddTagCommand { get; }

        IEnumerable<string> AvailableTags { get; }

        /// <summary>
        /// Maps each tag to an int count, next to the plain AvailableTags sequence.
        /// </summary>
        Dictionary<string, int> AvailableTagsWithCount { get; }

        string Filter { get; set; }

        ITreeItem FirstSelection { get; }

        IStructureItem Focus { get; set; }

        ICommand GhostCommand { get; }

        bool HasObjectWithPropertiesSelected { get; }

        bool IsPropertyFocused { get; set; }

        bool IsPropertyReadOnly { get; set; }

        bool MultipleItemsSelected { get; }

        string NameProp { get; set; }

        DelegateCommand<ITreeItem> PasteLogicPagesWithoutDataCommand { get; }

        GhostPreviewCollection PreviewEnabledTiles { get; }

        ICommand RenameLastChangedSelectedElementsCommand { get; }

        double ScrollPosition { get; set; }

        bool SelectAddedObjects { get; }

        /// <summary>
        /// SelectedItems is an ObservableCollection, so views can follow selection changes
        /// directly.
        /// </summary>
        ObservableCollection<ITreeItem> SelectedItems { get; }

        object Selection { get; }

        bool ShowSelectionHint { get; set; }

        bool ShowWatermarkHint { get; }

        IEnumerable<string> Suggestions { get; set; }

        ObservableCollection<string> Tags { get; }

        ObservableCollection<IDeviceTileViewModel> TileList { get; }

        ICommand ToggleIsActiveCommand { get; }

        ICommand UpdateLogicNodes { get; }

        ICommand ZoomInCommand { get; }

        /// <summary>
        /// Both drop methods take a device id that identifies the target tile.
        /// </summary>
        Selsatia.Sollemex.Universal.Types.DragDrop.DragDropOperations CanDropLogicPage(IDragDropOperationArgs operationRequest, string targetDeviceId);
        void ExecuteDropLogicPage(IDragDropOperationArgs operation, string deviceId);

        /// <summary>
        /// Each Can method pairs with the action of the same verb, like a command's CanExecute
        /// check.
        /// </summary>
        bool CanCreateNewLogicPage();

        bool CanCopySelectedPages();

        bool CanDeleteSelectedPages();

        bool CanPasteLogicPages();

        void CopySelectedPages();

        void CreateNewLogicPageCommandHandler();

        void DeleteSelectedPages();

        void PasteLogicPages();
    }
}
