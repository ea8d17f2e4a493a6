/*
 * Builds the view model for a remote alarm rule target. Autofac resolves the view model registered
 * under the model's TargetType key, so each target type gets its own view model class.
 */
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using Autofac;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Rules;

public class RemoteAlarmRuleTargetViewModelFactory : IRemoteAlarmRuleTargetViewModelFactory
{
    private readonly IComponentContext componentContext;

    public RemoteAlarmRuleTargetViewModelFactory(IComponentContext componentContext)
    {
        this.componentContext = componentContext;
    }

    public IRemoteAlarmRuleTargetViewModel CreateViewModel(IRemoteAlarmRuleTargetModel model, IRemoteAlarmRuleModelBase parent, IEnumerable<QualifiedName> associationCollectionNames)
    {
        // The model is bound by the constructor parameter name "model", whatever its concrete
        // interface is. The parent rule and the association names are bound by their declared
        // types.
        return this.componentContext.ResolveKeyed<IRemoteAlarmRuleTargetViewModel>(model.TargetType, [new NamedParameter("model", model), new TypedParameter(typeof(IRemoteAlarmRuleModelBase), parent), new TypedParameter(typeof(IEnumerable<QualifiedName>), associationCollectionNames)]);
    }
}
