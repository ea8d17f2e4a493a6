/*
 * Qualifier that allows every operation it is given, without inspecting it.
 */
namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    using System.Threading.Tasks;

    internal class UpdateBinQualifier : IMergeQualifier
    {
        public Task<bool> CanExecute(IMergeOperation mergeOperation)
        {
            return Task.FromResult(true);
        }
    }
}
