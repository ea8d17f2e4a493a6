using System.Threading.Tasks;

using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Interfaces.Validation
{
    /// <summary>
    /// Contract for the <see cref="ValidationService"/> class.
    /// </summary>
    public interface IValidationService
    {
        /// <summary>
        /// Gets the validation messages.
        /// </summary>
        /// <value>
        /// The validation messages.
        /// </value>
        AggregatedObservableCollection<ValidationMessage> ValidationMessages { get; }

        /// <summary>
        /// Validates asynchronously based on the implementation.
        /// </summary>
        /// <returns>Task</returns>
        Task<bool> ValidateAsync();
    }
}
