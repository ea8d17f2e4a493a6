/*
 * Creates the view model for a rule by resolving it from the Autofac container, keyed on the
 * model's RemoteAlarmRuleType. Each rule type therefore gets whichever view model is registered
 * under that key.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules
{
    using Autofac;

    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
    using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;

    /// <inheritdoc />
    public class RemoteAlarmRuleViewModelFactory : IRemoteAlarmRuleViewModelFactory
    {
        /// <summary>
        /// This is the context used for the keyed resolve. The model is passed as a NamedParameter,
        /// so it fills the constructor parameter named model and the container supplies the other
        /// arguments.
        /// </summary>
        private readonly IComponentContext componentContext;

        /// <summary>
        ///     Initializes a new instance of the <see cref="RemoteAlarmRuleViewModelFactory" /> class.
        /// </summary>
        /// <param name="componentContext"></param>
        public RemoteAlarmRuleViewModelFactory(IComponentContext componentContext)
        {
            this.componentContext = componentContext;
        }

        /// <inheritdoc />
        public IRemoteAlarmRuleViewModelBase CreateViewModel(IRemoteAlarmRuleModelBase model) =>
            this.componentContext.ResolveKeyed<IRemoteAlarmRuleViewModelBase>(model.RemoteAlarmRuleType, new NamedParameter("model", model));
    }
}
