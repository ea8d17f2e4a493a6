/*
 * Takes the imported group addresses keyed by ushort, the existing group address information and a
 * repository, and returns an int from its work on them.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport
{
    public interface IRemovedGroupAddressesHandler
    {
        int Execute(IDictionary<ushort, KnxProjGroupAddress> importedGroupAddresses, IGroupAddressInformationDictionary existingGroupAddresses, IRepository repository);
    }
}
