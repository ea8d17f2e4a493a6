/*
 * Answers datapoint usage queries for visualization by treating the datapoint views that the
 * function service associates with a datapoint as its users. Navigation, usage filtering,
 * reference removal and reference replacement all rely on GetUsingObjects or the same service
 * query. Removal and replacement act only on the results that are datapoint view models.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;

namespace Selsatia.Sollemex.Modules.Visualization.Models
{
    public class VisualizationDataPointUsedByController : IDataPointUsedByController
    {
        private readonly IFunctionService functionService;

        public VisualizationDataPointUsedByController(IFunctionService functionService)
        {
            this.functionService = functionService;
        }

        public INavigationInformation GetNavigationInformation(IDataPointModel selectedObject)
        {
            // If any entity references the datapoint, the result is flagged true with the
            // datapoint's own name; an empty result gives false with an empty name. Only the first
            // match is built.
            return GetUsingObjects(selectedObject)
                .OfType<IEntityModel>()
                .Select(referencingObject => new DataPointNavigationInformation(true, selectedObject.EntityName)).FirstOrDefault()
                ?? new DataPointNavigationInformation(false, "");
        }

        public IEnumerable<IServiceObject> GetUsingObjects(IDataPointModel selectedObject, IRepository repository = null)
        {
            return this.functionService.GetAssociatedDataPointViews(selectedObject);
        }

        public IEnumerable<IDataPointModel> GetUsedObjects(IEnumerable<IDataPointModel> selectedObjects)
        {
            // Keeps the datapoints that have at least one associated view, querying the service
            // once for each datapoint.
            return selectedObjects.Where(d => this.functionService.GetAssociatedDataPointViews(d).Any());
        }

        public void RemoveDataPointReferences(IDataPointModel dataPointModel, IRepository repository)
        {
            foreach (var datapointView in GetUsingObjects(dataPointModel).OfType<IDatapointviewModel>())
            {
                this.functionService.RemoveDatapointAssociation(datapointView, dataPointModel, repository);
            }
        }

        public void RemoveDataPointReferences(IEnumerable<IDataPointModel> dataPointModels, IRepository repository)
        {
            foreach (var dataPointModel in dataPointModels)
            {
                // Delegates one datapoint at a time, so each is queried and cleaned up separately.
                RemoveDataPointReferences(dataPointModel, repository);
            }
        }

        public void ReplaceReference(IDataPointModel oldReference, IDataPointModel newReference, IRepository repository)
        {
            foreach (var datapointView in GetUsingObjects(oldReference).OfType<IDatapointviewModel>())
            {
                // Each view that uses the old datapoint is repointed to the new one within the
                // given repository.
                this.functionService.ChangeAssociatedDataPointWithoutSaving(datapointView, newReference, repository);
            }
        }
    }
}
