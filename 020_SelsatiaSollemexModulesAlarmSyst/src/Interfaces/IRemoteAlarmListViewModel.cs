/*
 * Holds the remote alarm rules of one list. Rules is the view model collection,
 * RulesCollectionView is a WPF ListCollectionView for display, and SelectedRule is the current
 * rule. AddRule and DeleteSelectedRule each pair with a bool Can method. The priority commands are
 * settable RelayCommands, and validation errors come through INotifyDataErrorInfo.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using System.ComponentModel;
    using System.Windows.Data;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Universal;

    /// <summary>
    /// Interface for remote alarm list view model
    /// </summary>
    public interface IRemoteAlarmListViewModel : INotifyPropertyChanged, INotifyDataErrorInfo, ISelectable
    {
        IRemoteAlarmRuleViewModelBase SelectedRule { get; set; }

        /// <summary>
        /// Rules will be added or deleted too
        /// </summary>
        IViewModelCollection<IRemoteAlarmRuleViewModelBase> Rules { get; }

        RelayCommand IncreasePriorityCommand { get; set; }
        RelayCommand DecreasePriorityCommand { get; set; }

        ListCollectionView RulesCollectionView { get; }

        string HelpChapter { get; }

        void AddRule();
        void DeleteSelectedRule();

        bool CanDeleteSelectedRule();
        bool CanAddRule();
    }
}
