/*
 * Describes a property-notifying side bar view model that holds a settable name, the selected
 * building types, a rename command, and a nullable room type and subtype. It also exposes
 * validity, a string indexer keyed by column name, and flags for multiple selection, hint display
 * and room type availability. The newly added id object is exposed too.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.LegacyModule.Contracts.Building
{
    public interface IBuildingSideBarViewModel : INotifyPropertyChanged
    {
        string Name { get; set; }

        ObservableCollection<IViewModel> SelectedBuildingTypes { get; }

        ICommand RenameLastChangedSelectedElementsCommand { get; }

        bool IsValid { get; }

        bool ShowSelectionHint { get; set; }

        TypedElementRoomSubTypeEnum? SelectedRoomType { get; set; }

        new string this[string columnName] { get; }

        bool MultipleItemsSelected { get; }

        bool RoomTypeAvailability { get; }

        TypedElementSubTypeEnum? SelectedSubType { get; }

        IIdObject NewAddedIdObject { get; }
    }
}
