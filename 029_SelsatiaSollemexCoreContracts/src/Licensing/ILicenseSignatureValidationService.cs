namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    /// <summary>
    /// Provides capabilities to validate license signatures.
    /// </summary>
    public interface ILicenseSignatureValidationService
    {
        /// <summary>
        /// Validates the current signature of a license model by inspecting
        /// the attached file against signature.
        /// </summary>
        /// <param name="license">The license to validate.</param>
        /// <returns>Returns true if the signature is valid. Otherwise false.</returns>
        bool ValidateLicenseSignature(ILicenseModel license);
    }
}
