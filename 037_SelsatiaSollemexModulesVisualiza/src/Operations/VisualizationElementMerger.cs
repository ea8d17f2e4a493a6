/*
 * Copies names and icons from the user-data repository onto cached visualization element host
 * models, leaving the user's visual settings untouched. Execute fetches functions, locations and
 * trades one kind at a time, in that order, and passes each set through the same helper. The
 * helper matches each entity by id, overwrites EntityName and IconId, and writes the cached model
 * back. Entities with no cached counterpart are skipped.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;

namespace Selsatia.Sollemex.Modules.Visualization.Operations
{
    /// <summary>
    ///     Merger for visualization elements that were changed on the master.
    ///     Names and icons are synced, but the user visual settings left untouched.
    /// </summary>
    public class VisualizationElementMerger : IVisualizationMasterProjectUserDataMerger
    {
        /// <inheritdoc />
        public async Task Execute(IRepository repository,
            IUserDataRepository userDataRepository,
            IPhysicalDeviceModel physicalDeviceModel)
        {
            var functionModels = await userDataRepository.GetEntities<IFunctionModel>().ConfigureAwait(false);
            UpdateVisualizationElements(functionModels, repository);

            var locationModels = await userDataRepository.GetEntities<ILocationModel>().ConfigureAwait(false);
            UpdateVisualizationElements(locationModels, repository);

            var tradeModels = await userDataRepository.GetEntities<Core.Contracts.ITradeModel>().ConfigureAwait(false);
            UpdateVisualizationElements(tradeModels, repository);
        }

        /// <summary>
        /// Any host model kind can be passed in, because the cached lookup always asks for
        /// IVisualizationElementHostModel by the inner id.
        /// </summary>
        private void UpdateVisualizationElements(IEnumerable<IVisualizationElementHostModel> modelsFromDevice,
            IRepository repository)
        {
            foreach (var deviceModel in modelsFromDevice)
            {
                var cachedModel = repository.GetCachedModelById<IVisualizationElementHostModel>(deviceModel.Id.Id);
                if (cachedModel == null)
                {
                    // Entities absent from the project are not added.
                    continue;
                }

                // Only these two properties are taken from the device side; all other cached state
                // is kept before Update.
                cachedModel.EntityName = deviceModel.EntityName;
                cachedModel.IconId = deviceModel.IconId;
                repository.Update(cachedModel);
            }
        }
    }
}
