using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// Defines a service that is responsible for validation a obvobex or a project.
    /// </summary>
    public interface IDeviceSpecificValidationService
    {
        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <value>The messages.</value>
        IEnumerable<ValidationMessage> Messages { get; }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        Task ValidateAsync();
    }
}
