/*
 * Carries the configuration service's response from a group-address import, so the completion step
 * can apply it to the object cache.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Operations
{
    public class GroupAddressImportResult : IImportResult
    {
        public GroupAddressImportResult(IServiceResponse response)
        {
            Response = response;
        }

        public IServiceResponse Response { get; set; }
    }
}
