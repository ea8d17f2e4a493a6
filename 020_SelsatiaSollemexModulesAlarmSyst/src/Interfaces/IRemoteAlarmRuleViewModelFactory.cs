/*
 * Creates the rule view model for a given rule model, typed as the shared rule base.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    public interface IRemoteAlarmRuleViewModelFactory
    {
        IRemoteAlarmRuleViewModelBase CreateViewModel(IRemoteAlarmRuleModelBase model);
    }
}
