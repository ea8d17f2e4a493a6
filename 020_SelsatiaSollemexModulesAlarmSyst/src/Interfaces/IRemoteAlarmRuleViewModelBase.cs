/*
 * Shared surface of every rule view model; the list view model holds these in Rules and
 * SelectedRule, and the rule factory returns them. Besides Targets it exposes the selected target,
 * events, commands to change an event, update, rename and update a target, and read-only priority,
 * group and help strings. Name is editable, with IsNameReadOnly beside it. GetErrors is declared
 * directly here, without deriving INotifyDataErrorInfo.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Windows.Input;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;


    /// <summary>
    /// Class to manage one rule
    /// 
    /// Includes a target list
    /// </summary>
    public interface IRemoteAlarmRuleViewModelBase : IViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Platform targets
        /// </summary>
        ObservableCollection<IRemoteAlarmRuleTargetViewModel> Targets { get; }

        IEnumerable<IAlarmEventViewModel> Events { get; }        

        IRemoteAlarmRuleTargetViewModel SelectedTarget { get; set; }       

        ICommand ChangeEventCommand { get; }

        ICommand UpdateCommand { get; }

        ICommand RenameCommand { get; }

        ICommand UpdateTargetCommand { get; }

        string Priority { get; }

        string GroupName { get; }

        string HelpChapter { get; }

        bool IsNameReadOnly { get;  }

        string Name { get; set; }
        void UpdateDetailView();
        IEnumerable GetErrors(string propertyName);
    }
}
