/*
 * Carries the outcome of adding licenses: a status value, messages and the resulting licenses. All
 * three are set by the constructor and can be changed afterwards only from within this assembly.
 */
namespace Selsatia.Sollemex.Core.Licensing.Services
{
    using Selsatia.Sollemex.Core.Contracts.Licensing;
    using System.Collections.Generic;

    public class LicenseAddResult : ILicenseAddResult
    {
        public LicenseAddResult(
            LicenseAddResultEnum success,
            IEnumerable<string> messages,
            IEnumerable<ILicenseModel> licenses)
        {
            this.Status = success;
            this.Messages = messages;
            this.Content = licenses;
        }

        public LicenseAddResultEnum Status { get; internal set; }

        public IEnumerable<string> Messages { get; internal set; }

        public IEnumerable<ILicenseModel> Content { get; internal set; }
    }
}
