/*
 * Picks the qualifier registered for an operation's ActionType and returns that qualifier's
 * verdict, so each action type has its own rule for whether an operation may run.
 */
using Autofac.Features.Indexed;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    internal class MergeQualification : IMergeQualification
    {
        private readonly IIndex<ActionType, IMergeQualifier> mergeQualifier;

        public MergeQualification(IIndex<ActionType, IMergeQualifier> mergeQualifier)
        {
            this.mergeQualifier = mergeQualifier;
        }

        public Task<bool> CanExecute(IMergeOperation mergeOperation)
        {
            var mergeQualifier = this.mergeQualifier[mergeOperation.ActionType];
            return mergeQualifier.CanExecute(mergeOperation);
        }
    }
}
