/*
 * Declares an asynchronous yes-or-no decision on whether a merge operation may be executed.
 */
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge
{
    internal interface IMergeQualifier
    {
        Task<bool> CanExecute(IMergeOperation mergeOperation);
    }
}
