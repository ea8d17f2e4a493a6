/*
 * Internal contract whose single void Execute acts on one IKey and returns nothing.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    internal interface IPrioritizedDataPatcher
    {
        void Execute(IKey key);
    }
}
