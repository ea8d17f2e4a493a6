/*
 * Answers "used by" queries for data points by asking the datapoint service whether any datapoint
 * view of the visualization is linked to a data point. Navigation information and the used-object
 * filter both rest on that same lookup, and listing the using objects is not supported.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using DataPointNavigationInformation = Selsatia.Sollemex.Core.Contracts.DataPointNavigationInformation;

namespace Sollemex.VisuModule.Editor.Operations
{
    public class DatapointUsedByService : IUsedByController<IDataPointModel>
    {
        private readonly IDatapointService datapointService;

        public DatapointUsedByService(IDatapointService datapointService)
        {
            this.datapointService = datapointService;
        }

        /// <summary>
        /// If at least one datapoint view is linked, navigation is enabled with the data point's
        /// entity name. Otherwise it is disabled with an empty name.
        /// </summary>
        public Selsatia.Sollemex.Core.Contracts.Navigation.INavigationInformation GetNavigationInformation(IDataPointModel selectedObject)
        {
            return datapointService.GetAllDatapointViewsAssociatedWith(selectedObject).Any()
                ? new DataPointNavigationInformation(true, selectedObject.EntityName)
                : new DataPointNavigationInformation(false, "");

        }

        /// <summary>
        /// Always throws, whatever the arguments.
        /// </summary>
        public IEnumerable<IServiceObject> GetUsingObjects(IDataPointModel selectedObject, IRepository repository = null)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The selected data points that a data point view of the visualization is linked to.
        /// </summary>
        public IEnumerable<IDataPointModel> GetUsedObjects(IEnumerable<IDataPointModel> selectedObjects)
        {
            // ToList runs the filter immediately, with one association lookup per data point, so
            // later enumeration does not repeat the service calls.
            return selectedObjects.Where(dataPoint => datapointService.GetAllDatapointViewsAssociatedWith(dataPoint).Any()).ToList();
        }
    }
}
