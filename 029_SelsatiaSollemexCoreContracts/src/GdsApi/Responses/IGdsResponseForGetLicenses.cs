/*
 * Response listing licenses as IGdsLicenseBase items, along with the error flag and Request.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Responses
{
    using System.Collections.Generic;

    public interface IGdsResponseForGetLicenses : IResponse, IGdsResponse 
    {        
        IEnumerable<IGdsLicenseBase> Licenses { get; }
    }
}
