/*
 * Handles group addresses that exist in the project but are absent from a new import. A missing
 * address still used by a data point is kept, flagged as removed from its original source, and
 * updated. A missing address with no data point is deleted. Only deletions are counted in the
 * returned number.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public class RemovedGroupAddressesHandler : IRemovedGroupAddressesHandler
    {
        private readonly IKnxDataPointDictionary dataPointDictionary;

        public RemovedGroupAddressesHandler(IKnxDataPointDictionary dataPointDictionary)
        {
            this.dataPointDictionary = dataPointDictionary;
        }

        public int Execute(IDictionary<ushort, KnxProjGroupAddress> importedGroupAddresses, IGroupAddressInformationDictionary existingGroupAddresses, IRepository repository)
        {
            var removeCounter = 0;

            // A null existing set leaves nothing to compare, so zero is returned.
            if (existingGroupAddresses != null)
            {
                foreach (var existingGroupAddress in existingGroupAddresses)
                {
                    // Keys are numeric group address values. For example, an existing key 2561 not
                    // among the imported keys is handled below, while a key that is present is
                    // left alone.
                    if (!importedGroupAddresses.ContainsKey(existingGroupAddress.Key))
                    {
                        if (dataPointDictionary.ContainsKey(existingGroupAddress.Key))
                        {
                            existingGroupAddress.Value.IsRemovedFromOriginalSource = true;
                            repository.Update(existingGroupAddress.Value);
                        }
                        else
                        {
                            repository.Delete(existingGroupAddress.Value);
                            removeCounter++;
                        }
                    }
                }
            }

            return removeCounter;
        }
    }
}
