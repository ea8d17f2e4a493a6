/*
 * Contract for a remote alarm rule that hosts alarm events and stores a settable rule type and an
 * integer priority, alongside entity and service interfaces.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
using Selsatia.Sollemex.Modules.AlarmSystem.Model.Rules;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    public interface IRemoteAlarmRuleModel : IEntityModel, IObservableServiceObject, IServiceObject, IAlarmEventHostModel, System.ComponentModel.INotifyPropertyChanged
    {
        RemoteAlarmRuleTypeEnum RemoteAlarmRuleType { get; set; }

        int Priority { get; set; }
    }
}
