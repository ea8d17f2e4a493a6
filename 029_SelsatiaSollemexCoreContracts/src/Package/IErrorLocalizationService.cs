using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// A service that returns localized messages for a device.
    /// </summary>
    public interface IErrorLocalizationService
    {
        /// <summary>
        /// Gets the localized message.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="contextType">Type of the context.</param>
        /// <param name="codeOrMessage">The code or message.</param>
        /// <param name="evaluateFallback">if set to <c>true</c> [evaluate fallback].</param>
        /// <returns>The result with an indicator and a (potentially empty) message.</returns>
        Task<IErrorLocalizationResult> GetLocalizedMessageOrDefaultAsync(string packageId, SelsatiaDeviceErrorType contextType, string codeOrMessage, bool evaluateFallback = true);

        /// <summary>
        /// Gets the localized action.
        /// </summary>
        /// <param name="packageId">The package identifier.</param>
        /// <param name="contextType">Type of the context.</param>
        /// <param name="code">The code.</param>
        /// <param name="evaluateFallback">if set to <c>true</c> [evaluate fallback].</param>
        /// <returns>The result with an indicator and a (potentially empty) message.</returns>
        Task<IErrorLocalizationResult> GetLocalizedActionOrDefaultAsync(string packageId, SelsatiaDeviceErrorType contextType, string code, bool evaluateFallback = true);
    }
}
