/*
 * Holds the outcome of a license import; the setters are internal, so only this assembly fills
 * them.
 */
namespace Selsatia.Sollemex.Core.Licensing
{
    using Selsatia.Sollemex.Core.Contracts.Licensing;

    public class LicenseCreationResult : ILicenseCreationResult
    {
        public bool Success { get; internal set;}

        public string Message { get; internal set; }

        public ILicenseModel Content { get; internal set; }
    }
}
