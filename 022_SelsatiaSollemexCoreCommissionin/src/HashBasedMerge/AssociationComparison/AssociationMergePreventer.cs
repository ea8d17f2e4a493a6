namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.AssociationComparison
{
    using System;
    using log4net;
    using Selsatia.Sollemex.Core.Contracts.Commissioning;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;

    /// <summary>
    /// Keeps an association of a function out of the merge by dropping its merge action.
    /// </summary>
    internal class AssociationMergePreventer : IAssociationMergePreventer
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AssociationMergePreventer));
        private readonly Lazy<IMergeActionReadonlyList> mergeActions;

        public AssociationMergePreventer(IRuntimeScope scope)
        {
            this.mergeActions = new Lazy<IMergeActionReadonlyList>(scope.Resolve<IMergeActionReadonlyList>);
        }

        public void Execute(IAssociationIdentity associationIdentity, string functionId)
        {
            if ((this.mergeActions.Value as IMergeActionList)?.RemoveKey(associationIdentity.AssociationKey) == true)
            {
                Log.Debug($"Hashing: {associationIdentity} of function {functionId} is not merged");
            }
        }
    }
}
