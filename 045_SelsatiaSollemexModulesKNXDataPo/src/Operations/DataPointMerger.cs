/*
 * Merges user-edited data points from the user-data repository back into the project repository.
 * Execute handles KNX data points first, then internal ones. For each one, MergeDataPoint finds
 * the cached model with the same id and serializes the user's version to XML using the parser
 * registered for that cached model. It then applies that XML to a duplicate of the cached model
 * and hands the duplicate to repository.Update. Null entries and entries with no cached
 * counterpart are skipped silently.
 */
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Operations
{
    public class DataPointMerger : IHierarchicalProjectUserDataMerger
    {
        private readonly IParserRegistration parserRegistration;
        private readonly IModelDuplicator modelDuplicator;

        public DataPointMerger(IParserRegistration parserRegistration, IModelDuplicator modelDuplicator)
        {
            this.modelDuplicator = modelDuplicator;
            this.parserRegistration = parserRegistration;
        }

        public async Task Execute(IRepository repository, IUserDataRepository userDataRepository, IPhysicalDeviceModel physicalDeviceModel)
        {
            // The two kinds run one after the other; the internal pass starts only after the KNX
            // pass finishes.
            await MergeDataPoints<IKnxDataPointModel>(repository, userDataRepository, physicalDeviceModel).ConfigureAwait(false);
            await MergeDataPoints<IInternalDataPointModel>(repository, userDataRepository, physicalDeviceModel).ConfigureAwait(false);
        }

        private static IDataPointModel CloneModel(IModelDuplicator modelDuplicator, IDataPointModel obvobexModel)
        {
            return modelDuplicator.Execute<IDataPointModel>(obvobexModel, obvobexModel.Id);
        }

        private async Task MergeDataPoints<TDataPointType>(IRepository repository, IUserDataRepository userDataRepository, IPhysicalDeviceModel physicalDeviceModel)
            where TDataPointType : IDataPointModel
        {
            var dataPoints = await userDataRepository.GetEntities<TDataPointType>().ConfigureAwait(false);
            foreach (var dataPoint in dataPoints.ToArray())
            {
                // Each merge runs synchronously inside the loop, so an exception stops the loop
                // and leaves later entries unmerged.
                MergeDataPoint(dataPoint, repository);
            }
        }

        private static readonly ILog Log = EnUsLogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private void MergeDataPoint(IDataPointModel userModifiedModel, IRepository repository)
        {
            if (userModifiedModel == null)
            {
                return;
            }

            // The lookup uses the inner Id value of the user model's identifier.
            var cachedModel = repository.GetCachedModelById<IDataPointModel>(userModifiedModel.Id.Id);
            if (cachedModel == null)
            {
                return;
            }

            // The same parser both serializes the user's version and applies the result, so both
            // sides share one format.
            var parser = this.parserRegistration.GetParserByModel(cachedModel);
            using (var reader = parser.Serialize(userModifiedModel).CreateReader())
            {
                var x = System.Xml.Linq.XElement.Load(reader);

                var myItem = new SimpleSyndicationItem { Id = cachedModel.Id, Content = x };

                // The parser writes into this duplicate, not into cachedModel itself.
                var newModel = CloneModel(this.modelDuplicator, cachedModel);

                Log.Debug($"merging datapoint {userModifiedModel} to {newModel}");

                parser.UpdateWithoutNotifcation(newModel, myItem);

                repository.Update(newModel);
            }
        }
    }
}
