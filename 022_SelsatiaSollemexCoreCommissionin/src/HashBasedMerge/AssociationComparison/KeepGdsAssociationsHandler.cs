namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System;
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;

    /// <summary>
    /// Keeps the device's associations: the conflicting associations of the project get a delete action.
    /// </summary>
    internal class KeepGdsAssociationsHandler : IKeepGdsAssociationsHandler
    {
        private readonly Lazy<IMergeActionReadonlyList> mergeActions;

        public KeepGdsAssociationsHandler(IRuntimeScope scope)
        {
            this.mergeActions = new Lazy<IMergeActionReadonlyList>(scope.Resolve<IMergeActionReadonlyList>);
        }

        public void Execute(IEnumerable<IAssociationIdentity> resultConflictingAssociations)
        {
            foreach (var obvobexAssociation in resultConflictingAssociations)
            {
                (this.mergeActions.Value as IMergeActionList)?.AddDeleteAction(obvobexAssociation.AssociationKey);
            }
        }
    }
}
