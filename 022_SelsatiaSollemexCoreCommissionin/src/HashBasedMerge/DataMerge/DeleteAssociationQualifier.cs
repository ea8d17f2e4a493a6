/*
 * Qualifier that lets every operation it is asked about run, with no checks.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using System.Threading.Tasks;

    internal class DeleteAssociationQualifier : IMergeQualifier
    {
        public Task<bool> CanExecute(IMergeOperation mergeOperation)
        {
            return Task.FromResult(true);
        }
    }
}
