/*
 * View model contract for a remote alarm rule. It wraps a read-only IRemoteAlarmRuleModel and
 * exposes an observable list of targets with a selected target, the rule's event view models, and
 * commands to change events, update, rename and move priority up or down.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IRemoteAlarmRuleViewModel : IViewModel, System.ComponentModel.INotifyPropertyChanged
    {
        IRemoteAlarmRuleModel Model { get; }

        ObservableCollection<IRemoteAlarmRuleTargetViewModel> Targets { get; }

        IEnumerable<IAlarmEventViewModel> Events { get; }

        IRemoteAlarmRuleTargetViewModel SelectedTarget { get; set; }

        ICommand ChangeEventCommand { get; }

        ICommand UpdateCommand { get; }

        ICommand IncreasePriorityCommand { get; }

        ICommand DecreasePriorityCommand { get; }

        ICommand RenameCommand { get; }

        /// <summary>
        /// The model holds priority as an int, but this property gives it to the view as read-only
        /// text.
        /// </summary>
        string Priority { get; }

        void UpdateDetailView();
    }
}
