/*
 * Updates the component id of an alarm component model, using the repository passed in.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.Operations
{
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    public interface IKeyPadChannelModelUpdateOperation
    {
        void UpdateComponentId(IRepository repository, IAlarmComponentModel componentModel);
    }
}
