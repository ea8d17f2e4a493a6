/*
 * Declares an asynchronous merge driven by the user's conflict decision and a
 * first-time-commissioning flag.
 */
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ConflictHandling;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    internal interface IDataMerger
    {
        Task Execute(IConflictHandlerResult result, bool firstTimeCommissioning);
    }
}
