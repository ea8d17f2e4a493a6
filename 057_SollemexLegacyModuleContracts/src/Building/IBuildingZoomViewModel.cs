/*
 * Describes a zoom view model that joins selection, detaching, drop-target and tile-container
 * contracts. It adds a location collection, two ghost preview collections, the current rooms, an
 * empty-structure flag and commands for delete, channel creation, template choice and rename.
 * CurrentLevel has no setter, so it is changed through SetCurrentLevel, which also takes an
 * optional item id. Reset and the ContainingRegionName setter are its other mutating members.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.DragDrop;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Sollemex.LegacyModule.Contracts.Building
{
    public interface IBuildingZoomViewModel :
        ISelectedItemsProvider<IViewModel>,
        IDetachable,
        IDropTarget,
        IViewModel, 
        INotifyPropertyChanged,
        ITileContainerViewModel
    {
        IGhostPreviewCollection PreviewEnabledCollection { get; }

        IGhostPreviewCollection PreviewableChildren { get; }

        ILocationCollection LocationCollection { get; }

        bool ShowHint { get; } 

        ICommand DeleteCommand { get; }

        ICommand CreateChannelCommand { get; }

        ICommand ChooseTemplateCommand { get; }

        string ContainingRegionName { get; set; }

        IServiceObject CurrentLevel { get; }

        ICommand RenameCommand { get; }

        IEnumerable<IRoomViewModel> CurrentRooms { get; }

        bool IsStructureEmpty { get; }

        void Reset();

        void SetCurrentLevel(IServiceObject newLevel, string selectedItemId = "");
    }
}
