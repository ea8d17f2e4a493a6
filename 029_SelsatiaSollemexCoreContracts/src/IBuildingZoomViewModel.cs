/*
 * Describes the view model of a zoomable building view that tracks a current level as a service
 * object, an id and a structure-item view model. It offers delete, copy, paste, rename and
 * device-password commands. It navigates by setting the current level or by zooming into a
 * location, with or without a selected item and a breadcrumb step. As a drop target and tile
 * container it reports creation targets for a drag and drop, and it exposes a confirmation request
 * for deleting building parts.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Core.Contracts.DragDrop;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IBuildingZoomViewModel : ISelectedItemsProvider<IViewModel>, IDropTarget, ITileContainerViewModel, INotifyPropertyChanged
    {
        ICommand DeleteCommand { get; }
        ICommand CopyCommand { get; }
        ICommand PasteCommand { get; }
        string ContainingRegionName { get; set; }
        string ContainingHeaderRegionName { get; set; }
        IServiceObject CurrentLevel { get; }
        ICommand RenameCommand { get; }
        bool ShowDropHint { get; }
        bool IsRoot();
        IStructureItem CurrentLevelViewModel { get; }
        InteractionRequest<Confirmation> DeleteBuildingPartConfirmationRequest { get; }
        ICommand ChangeDevicePasswordCommand { get; }
        string CurrentLevelViewModelName { get; }
        IIdObject CurrentLevelId { get; }
        void Reset();
        /// <summary>
        /// selectedItemId defaults to an empty string, not null, when no item is to be selected.
        /// </summary>
        void SetCurrentLevel(IServiceObject newLevel, string selectedItemId = "");
        Task DeleteItems(ICollection<IViewModel> items);
        void DeleteSelectedItems();
        void CopySelectedItemsCommandExecuted();
        void PasteCopiedItemsCommandExecuted();
        IEnumerable<IBuildingTileViewItemContainer> GetCreationTargets(IDragDropInfo dragDropInfo);
        IIdObject GetRootId();
        IIdObject GetParentLocationId(IIdObject idObject);
        IIdObject GetParentLocationIdOfCurrentLevel();
        void ZoomInWithSelectedItem(IIdObject location, IIdObject selectedItem, bool withoutBreadCrumbStep = false);
        void ZoomInWithOutSelectedItem(IIdObject currentLevelId, bool withoutBreadCrumbStep = false);
        /// <summary>
        /// This overload targets a named view and a side bar region, and takes the selected item as
        /// a string id instead of an id object.
        /// </summary>
        void ZoomInWithSelectedItem(string viewName, IIdObject idObject, string selectedId, string deviceSideBarRegionName);

        /// <summary>
        /// Queries, if the entity with the <paramref name="id"/> is a big tile or not.
        /// As the entity location may change, or it even may not be specified while determining this property,
        /// we are not able to determine this property in a standard manner.
        /// </summary>
        bool IsBigTile(IIdObject id);
    }
}
