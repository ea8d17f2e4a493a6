using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// The validator asynchronous.
    /// </summary>
    public interface IValidatorAsync
    {
        /// <summary>
        /// Runs a validation test asynchronous.
        /// </summary>
        /// <returns></returns>
        Task<IEnumerable<ValidationMessage>> ValidateAsync();

        /// <summary>
        /// Returns true if error or messages requiring new loading of obvobex present.
        /// </summary>
        /// <returns></returns>
        bool HasError();
    }
}
