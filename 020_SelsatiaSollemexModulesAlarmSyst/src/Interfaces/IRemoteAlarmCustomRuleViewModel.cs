/*
 * Custom rule view model that adds only a typed IRemoteAlarmCustomRuleModel to the rule base.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    public interface IRemoteAlarmCustomRuleViewModel : IRemoteAlarmRuleViewModelBase
    {
        IRemoteAlarmCustomRuleModel Model { get; }
    }
}
