/*
 * Regenerates the stored KNX datapoint entities during commissioning. GenerateDataAsync opens one
 * repository and deletes every entity already in the project's GDS KNX datapoint collection. It
 * then gets each physical device's datapoints from the channel provider, copies each one into a
 * new GdsKnxDataPointModel under that collection URL through the shared converter, and saves once.
 * Only after saving does it start a task that reports the collection URL as generated for every
 * device passed in.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Model;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Commissioning
{
    /// <summary>
    /// Creates the <see cref="GdsKnxDataPointModel"/> entities for the datapoints
    /// of the physical devices.
    /// </summary>
    public class DatapointCommissioningPlugIn : ICommissioningPlugIn
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IProjectPartChildren projectPartChildren;
        private readonly IKnxGaChannelProvider channelProvider;

        /// <summary>
        /// Holds no state and is shared by all instances; each Convert call builds a new entity
        /// with its own GUID.
        /// </summary>
        private static readonly GdsDatapointConverter Converter = new GdsDatapointConverter();

        public DatapointCommissioningPlugIn(IRepositoryFactory repositoryFactory, IProjectPartChildren projectPartChildren, IKnxGaChannelProvider channelProvider)
        {
            this.repositoryFactory = repositoryFactory;
            this.projectPartChildren = projectPartChildren;
            this.channelProvider = channelProvider;
        }

        /// <summary>
        /// The repository work runs synchronously on the caller's thread before this method
        /// returns; only building the result map runs in the started task. devices is enumerated
        /// twice, here and in CreateDictionary, so it must yield the same devices both times.
        /// </summary>
        public Task<IDictionary<IDeviceModel, GenerationResult>> GenerateDataAsync(IEnumerable<IDeviceModel> devices)
        {
            var gdsKnyDatapointsCollectionUrl = GdsCurrentKnxDpCollectionUrl();
            using (var repository = repositoryFactory.CreateRepository())
            {
                // Clearing the collection first makes a rerun replace the earlier datapoints
                // instead of adding a second copy of each.
                DeleteGdsDatapoints(repository, gdsKnyDatapointsCollectionUrl);

                // Non-physical devices get no datapoints but still appear in the returned map.
                foreach (var device in devices.Where(d => d.IsPhysicalDevice))
                {
                    var kdps = channelProvider.GetDataPointCollection(device);
                    // ConvertDps is a lazy LINQ query, so each conversion happens only when the
                    // next line enumerates it.
                    var gdsKnxDps = ConvertDps(kdps, gdsKnyDatapointsCollectionUrl);
                    gdsKnxDps.Foreach(repository.Create);
                }
                // Saves the pending deletions and creations together, once every device has been
                // processed.
                repository.SaveChanges("DatapointCommissioningPlugIn");
            }

            return Task<IDictionary<IDeviceModel, GenerationResult>>.Factory.StartNew(() =>
                CreateDictionary(devices, gdsKnyDatapointsCollectionUrl));
        }

        private RestUri GdsCurrentKnxDpCollectionUrl()
        {
            return RestUri.FromUri(projectPartChildren.GetCollectionUri(QualifiedName.GdsKnxDataPoint));
        }

        private IDictionary<IDeviceModel, GenerationResult> CreateDictionary(
            IEnumerable<IDeviceModel> devices, RestUri url)
        {
            IDictionary<IDeviceModel, GenerationResult> map =
                new Dictionary<IDeviceModel, GenerationResult>();

            // Every device, physical or not, maps to the same single (url, true) pair.
            // Dictionary.Add throws ArgumentException if devices contains the same device twice.
            devices.Foreach(
                dev =>
                    map.Add(dev, new GenerationResult(new[] { new System.Tuple<System.Uri, bool>(url, true) })));

            return map;
        }

        private void DeleteGdsDatapoints(IRepository repository, RestUri collectionUrl)
        {
            var existing = repository.GetCollection<GdsKnxDataPointModel>(collectionUrl);
            existing.Foreach(repository.Delete);
        }

        private IEnumerable<GdsKnxDataPointModel> ConvertDps(IServiceObjectReadOnlyCollection knxDatapoints, RestUri collectionUrl)
        {
            // Every element must implement IKnxDataPointModel, because the as-cast gives null
            // otherwise and Convert reads dp's members directly.
            return knxDatapoints.Select(obj => obj as IKnxDataPointModel)
                .Select(dp => Converter.Convert(dp, collectionUrl));
        }

        public class GdsDatapointConverter
        {
            public GdsKnxDataPointModel Convert(IKnxDataPointModel dp, RestUri collection)
            {
                // The same GUID string is both the entity id and the segment appended to the
                // collection URI, so each commissioning run creates entities with new identities.
                var id = System.Guid.NewGuid().ToString();
                return new GdsKnxDataPointModel(
                    new IdObject(collection.AppendId(id), id),
                    dp.EntityName,
                    dp.LogicalName,
                    dp.ValueTypeUrn,
                    dp.ValueSubTypeUrn,
                    dp.OperationFlags)
                {
                    // Range and ListenerGroupAddresses are not copied, so they keep the
                    // constructor's empty string and empty list.
                    CacheTimeout = dp.CacheTimeout,
                    DefaultValue = dp.DefaultValue,
                    EventAlways = dp.EventAlways,
                    LastValue = dp.LastValue,
                    PollingInterval = dp.PollingInterval,
                    ReadGroupAddress = dp.ReadGroupAddress,
                    WriteGroupAddress = dp.WriteGroupAddress,
                    Value = dp.Value
                };
            }
        }
    }
}
