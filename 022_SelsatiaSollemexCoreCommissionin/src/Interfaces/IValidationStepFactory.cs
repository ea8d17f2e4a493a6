/*
 * Creates a step whose Result is a validation result.
 */
using Selsatia.Sollemex.Core.Contracts.Validation;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    internal interface IValidationStepFactory
    {
        IStep<IValidationResult> Create();
    }
}
