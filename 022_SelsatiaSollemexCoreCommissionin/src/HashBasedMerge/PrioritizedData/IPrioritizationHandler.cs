using PrioritizedDataPatcher;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData
{
    public interface IPrioritizationHandler
    {
        /// <summary>
        /// Resolves one conflicting entity by its prioritized data.
        /// </summary>
        IResult Execute(IKey conflict);
    }
}
