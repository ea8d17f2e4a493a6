using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// Both methods run asynchronously and return the same result type, so callers can treat them
    /// alike.
    /// </summary>
    public interface IValidationService
    {
        /// <summary>
        /// Validate with Device Specific validation
        /// </summary>
        /// <param name="executeDeviceSpecificValidators">Execute device specific validators while validating, default is true.</param>
        /// <returns></returns>
        Task<IValidationResult> ValidateAsync(bool executeDeviceSpecificValidators = true);

        /// <summary>
        /// Validate only internals
        /// </summary>
        /// <returns></returns>
        Task<IValidationResult> ValidateInternal();
    }
}
