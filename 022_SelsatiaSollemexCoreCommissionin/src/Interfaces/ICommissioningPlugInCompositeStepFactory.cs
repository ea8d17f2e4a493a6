/*
 * Creates, with no arguments, a step whose Result is a GenerationResult.
 */
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface ICommissioningPlugInCompositeStepFactory
    {
        IStep<GenerationResult> Create();       
    }
}
