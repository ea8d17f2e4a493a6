/*
 * Describes the view model for a zoomed-in building view. It combines selection, drop-target and
 * tile-container behaviour with two ghost-preview collections, a location collection and a hint
 * flag. It also offers commands for delete, channel creation, template choice and rename.
 * CurrentLevel and CurrentLevelViewModel are read-only here, so the level changes only through
 * SetCurrentLevel, which can also receive the id of an item to select. Reset is the one other
 * state-changing call.
 */
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Buildings
{
    public interface IBuildingZoomViewModel : ISelectedItemsProvider<IViewModel>, IDropTarget, ITileContainerViewModel
    {
        IGhostPreviewCollection PreviewEnabledCollection { get; }

        IGhostPreviewCollection PreviewableChildren { get; }

        ILocationCollection LocationCollection { get; }

        bool ShowHint { get; }

        ICommand DeleteCommand { get; }

        ICommand CreateChannelCommand { get; }

        ICommand ChooseTemplateCommand { get; }

        string ContainingRegionName { get; set; }

        ILocationModel CurrentLevel { get; }

        ICommand RenameCommand { get; }

        bool IsStructureEmpty { get; }

        ILocationViewModel CurrentLevelViewModel { get; }

        void Reset();

        void SetCurrentLevel(ILocationModel newLevel, string selectedItemId = "");
    }
}
