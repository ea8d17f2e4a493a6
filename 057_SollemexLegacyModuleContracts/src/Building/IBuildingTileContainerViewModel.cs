/*
 * Describes a property-notifying view model that offers templates for buildings, room types and
 * commercial room types, a settable selected library item, two building creation commands and a
 * zoom view model. RemoveGhostCommand is typed as the concrete RelayCommand, while the other
 * commands are plain ICommand.
 */
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;

namespace Sollemex.LegacyModule.Contracts.Building
{
    public interface IBuildingTileContainerViewModel : INotifyPropertyChanged
    {
        ObservableCollection<IViewModel> SelectedBuildingTypes { get; }

        ICommand CreateBuildingCommand { get; }

        ICommand CreateBuildingWithEnterOrDoubleClickCommand { get; }
        
        IList<ILocation> BuildingTemplates { get; }

        IList<IRoomType> RoomTypesTemplates { get; }

        IList<IRoomType> CommercialRoomTypesTemplates { get; }

        ILocationBase SelectedLibraryItem { get; set; }

        RelayCommand RemoveGhostCommand { get; }

        IBuildingZoomViewModel BuildingZoomViewModel { get; }

        /// <summary>
        /// The action message object comes in from the caller through this method rather than
        /// through a property.
        /// </summary>
        void SetActionMessage(IActionMessage actionMessage);
    }
}
