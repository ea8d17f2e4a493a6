/*
 * Checks a certificate chain given as raw bytes and answers with a boolean.
 */
namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    public interface ICertificateChainValidationService
    {
        bool VerifyCertificateChain(byte[] certificateContent);
    }
}
