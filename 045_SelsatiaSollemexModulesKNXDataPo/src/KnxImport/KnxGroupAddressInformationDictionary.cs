/*
 * Loads the group address information records stored under the KNX system settings into a
 * dictionary keyed by address value. It then offers lookup, a key test and enumeration over that
 * dictionary.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Modules.KnxDevices.Contracts.Services;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport
{
    public class KnxGroupAddressInformationDictionary : IGroupAddressInformationDictionary
    {
        private readonly IDictionary<ushort, IGroupAddressInformationModel> internalDictionary;

        public KnxGroupAddressInformationDictionary(
            IKnxSystemSettingsService knxSystemSettingsService,
            ConfigurationServiceClient.Contracts.IRepositoryFactory repositoryFactory,
            IDictionary<ushort, IGroupAddressInformationModel> groupAddressModels)
        {
            // Entries go into the caller's dictionary, which stays shared with this object.
            this.internalDictionary = groupAddressModels;
            // The repository is disposed once loading ends, so the records are read eagerly here.
            using (var repository = repositoryFactory.CreateRepository())
            {
                foreach (IGroupAddressInformationModel groupAddressInformation in repository.GetChildCollection<IGroupAddressInformationModel>(
                    knxSystemSettingsService.SystemSettings,
                    QualifiedName.KnxGroupAddressInformations))
                {
                    // Two records with the same Value, or a record already present in the passed
                    // dictionary, make Add throw, and the exception leaves the constructor.
                    this.internalDictionary.Add(groupAddressInformation.Value, groupAddressInformation);
                }
            }
        }

        public IEnumerable<IGroupAddressInformationModel> Values
        {
            get
            {
                // This is a live view that reflects any later change to the shared dictionary.
                return this.internalDictionary.Values;
            }
        }

        public IGroupAddressInformationModel this[ushort i]
        {
            get
            {
                return this.internalDictionary[i];
            }
        }

        public bool ContainsKey(ushort value)
        {
            return this.internalDictionary.ContainsKey(value);
        }

        public IEnumerator<KeyValuePair<ushort, IGroupAddressInformationModel>> GetEnumerator()
        {
            // Enumeration follows the underlying dictionary's order, with no sorting.
            return this.internalDictionary.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }
    }
}
