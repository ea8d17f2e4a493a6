/*
 * Tells whether a data point is used by any scene set from the GDS channel repository service,
 * either as its trigger data point or among its data points, matching by Id. Each method fetches
 * the scene sets again from the service when it runs.
 */
namespace Sollemex.GdsChannels.Scenes
{
    using System.Collections.Generic;
    using System.Linq;
    using Common;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Navigation;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    public class DataPointUsedByControllerScenes : IDataPointUsedByControllerScenes
    {
        private readonly IGdsChannelRepositoryService gdsChannelRepositoryService;

        public DataPointUsedByControllerScenes(IGdsChannelRepositoryService gdsChannelRepositoryService)
        {
            this.gdsChannelRepositoryService = gdsChannelRepositoryService;
        }

        public INavigationInformation GetNavigationInformation(IDataPointModel selectedObject)
        {
            var sceneSets = this.gdsChannelRepositoryService.RetrieveSceneSets();
            foreach (var sceneModel in sceneSets)
            {
                // The trigger's Object may be null and is checked before its Id; since && binds
                // tighter than ||, either a trigger match or any listed data point match is
                // enough.
                if (sceneModel.TriggerDataPoint.Object != null && sceneModel.TriggerDataPoint.Object.Id.Equals(selectedObject.Id) ||
                    sceneModel.DataPoints.Any(d => d.Object.Id.Equals(selectedObject.Id)))
                {
                    // Returns at the first matching scene set with the entity name; with no match
                    // the result is false with an empty name.
                    return new DataPointNavigationInformation(true, selectedObject.EntityName);
                }
            }

            return new DataPointNavigationInformation(false, "");
        }

        public IEnumerable<IServiceObject> GetUsingObjects(IDataPointModel selectedObject, IRepository repository = null)
        {
            var sceneSets = this.gdsChannelRepositoryService.RetrieveSceneSets();
            if (sceneSets == null)
            {
                return Enumerable.Empty<IServiceObject>();
            }

            // Where is deferred, so the filter runs only when the caller enumerates, over the
            // scene sets fetched in this call.
            return sceneSets.Where(
                sceneSetModel => (sceneSetModel.TriggerDataPoint.Object != null &&
                                  sceneSetModel.TriggerDataPoint.Object.Id.Equals(selectedObject.Id)) ||
                                  sceneSetModel.DataPoints.Any(d => d.Object.Id.Equals(selectedObject.Id)));
        }

        /// <summary>
        /// Each selected data point fetches scene sets separately when enumerated, and Any stops at
        /// the first scene set that uses it.
        /// </summary>
        public IEnumerable<IDataPointModel> GetUsedObjects(IEnumerable<IDataPointModel> selectedObjects)
        {
            // Keeps the data points that at least one scene set uses.
            return selectedObjects.Where(d => this.GetUsingObjects(d).Any());
        }
    }
}
