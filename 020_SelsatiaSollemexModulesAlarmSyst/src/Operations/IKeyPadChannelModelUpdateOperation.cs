/*
 * Contract for refreshing keypad channel ids that are derived from an alarm component's hardware
 * id.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    public interface IKeyPadChannelModelUpdateOperation
    {
        void UpdateComponentId(IRepository repository, IAlarmComponentModel componentModel);
    }
}
