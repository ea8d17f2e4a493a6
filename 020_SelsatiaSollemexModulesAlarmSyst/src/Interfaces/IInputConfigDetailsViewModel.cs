/*
 * Declares the detail view model of one input channel. It offers an editable name and contact
 * type, its alarm events, commands to update and change events, and flags for which parts the view
 * shows.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Input;
    using Contracts;
    using Contracts.Types;
    using Core.Contracts;

    public interface IInputConfigDetailsViewModel : IListItemViewModel, IViewModel, INotifyPropertyChanged
    {
        string Name { get; set; }

        IoContactType ContactType { get; set; }

        IEnumerable<IAlarmEventViewModel> Events { get; }

        ICommand UpdateCommand { get; }

        ICommand ChangeEventCommand { get; }

        bool DisplayMagneticContactProperties { get; }

        bool DisplayContactName { get; }

        bool EditableChannelName { get; }

        string ThenActionText { get; }
    }
}
