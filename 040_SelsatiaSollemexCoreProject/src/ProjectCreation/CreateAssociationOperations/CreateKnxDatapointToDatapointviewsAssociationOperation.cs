/*
 * Links a KNX datapoint to a datapoint view through the KNX-datapoints-and-datapoint-views
 * association. CanAssociate leaves the type check for this pair to the base class. Associate finds
 * each role on either argument and passes the view first and the datapoint second to the base
 * Associate.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation.CreateAssociationOperations
{
    public class CreateKnxDatapointToDatapointviewsAssociationOperation : CreateAssociationOperationBase, ICreateAssociationOperation
    {
        public bool CanAssociate(IServiceObject source, IServiceObject target)
        {
            return VerifyAssociationTargets<IKnxDataPointModel, IDatapointviewModel>(source, target);
        }

        public void Associate(IRepository repository, IServiceObject source, IServiceObject target)
        {
            // Both sides are tried so that argument order does not matter. When neither argument
            // has the wanted type, the result is null and the base Associate receives that null.
            var datapointview = source as IDatapointviewModel ?? target as IDatapointviewModel;
            var datapoint = target as IKnxDataPointModel ?? source as IKnxDataPointModel;

            Associate(repository, datapointview, datapoint, QualifiedName.KnxDataPointsAndDataPointViewsAssociation);
        }
    }
}
