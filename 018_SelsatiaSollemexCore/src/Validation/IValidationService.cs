/*
 * Declares a validation service with an asynchronous validate call that returns a boolean and an
 * aggregated observable collection of validation messages.
 */
namespace Selsatia.Sollemex.Core.Validation
{
    using System.Threading.Tasks;

    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Universal.Collections;

    public interface IValidationService
    {
        AggregatedObservableCollection<ValidationMessage> ValidationMessages { get; }

        Task<bool> ValidateAsync();
    }
}
