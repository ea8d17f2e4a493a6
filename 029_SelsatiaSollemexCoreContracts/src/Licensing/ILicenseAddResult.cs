/*
 * Result of adding licenses: a status, messages and the license models added.
 */
namespace Selsatia.Sollemex.Core.Contracts.Licensing
{
    using System.Collections.Generic;

    public interface ILicenseAddResult
    {
        LicenseAddResultEnum Status { get; }

        IEnumerable<string> Messages { get; }

        IEnumerable<ILicenseModel> Content { get; }        
    }
}
