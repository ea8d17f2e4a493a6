/*
 * Checks whether a data point model's siblings under the same parent resource, read from the
 * object cache, already use a given entity name.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;

using System.Collections.Generic;
using System.Linq;

namespace Selsatia.Sollemex.Core.DataPoints
{
    public class DataPointPropertiesValidator : IDataPointPropertiesValidator
    {
        private readonly IObjectCacheFacade objectCache;

        public DataPointPropertiesValidator(IObjectCacheFacade objectCache)
        {
            this.objectCache = objectCache;
        }

        public bool DataPointNameAlreadyExists(IDataPointModel dataPointModel, string name)
        {
            // A null model is never reported as a duplicate.
            if (dataPointModel != null)
            {
                var modelCollection = objectCache.GetModelCollection(dataPointModel.Id.Uri.ParentResourceUrl).OfType<IDataPointModel>();

                // Excluding the model itself means keeping its current name is not a conflict;
                // removal uses the models' default equality.
                var anotherDataPoints = modelCollection.Except(new List<IDataPointModel> { dataPointModel });
                // The name match is exact and case-sensitive.
                return anotherDataPoints.Any(kdpm => kdpm.EntityName == name);

            }

            return false;
        }
    }
}
