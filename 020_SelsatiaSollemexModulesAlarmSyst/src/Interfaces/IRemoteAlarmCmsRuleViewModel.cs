/*
 * Rule view model for CMS reporting over IRemoteAlarmCmsRuleModel. Beside the base Targets it
 * keeps a separate AlternativeTargets collection with its own selection, plus an editable account
 * number.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
    using System.Collections.ObjectModel;

    public interface IRemoteAlarmCmsRuleViewModel : IRemoteAlarmRuleViewModelBase
    {
        IRemoteAlarmCmsRuleModel Model { get; }
        IRemoteAlarmRuleTargetViewModel SelectedAlternativeTarget { get; set; }
        ObservableCollection<IRemoteAlarmRuleTargetViewModel> AlternativeTargets { get; }
        string AccountNumber { get; set; }
    }
}
