using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Operations;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Selsatia.Sollemex.Modules.Visualization.Operations
{
    /// <summary>
    /// Copies a data point view of a function under the function's copy, with the links to its
    /// device, KNX and internal data points.
    /// </summary>
    public class DatapointviewModelDuplicationOperation : IParentChildDuplicateOperation
    {
        private readonly IModelDuplicator duplicator;
        private readonly IAssociationDuplicationHandler associationHandler;

        public DatapointviewModelDuplicationOperation(IModelDuplicator duplicator, IAssociationDuplicationHandler associationHandler)
        {
            this.duplicator = duplicator;
            this.associationHandler = associationHandler;
        }

        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            var datapointview = duplicator.Execute<IDatapointviewModel>(copyMe, IdObject.CreateNewId(copyTarget, QualifiedName.DatapointViews));
            // The view must exist before its links are copied.
            repository.Create(datapointview);
            associationHandler.CopyAssociations(datapointview, copyMe, QualifiedName.DeviceDataPointsAndDataPointViewsAssociation, repository);
            associationHandler.CopyAssociations(datapointview, copyMe, QualifiedName.KnxDataPointsAndDataPointViewsAssociation, repository);
            associationHandler.CopyAssociations(datapointview, copyMe, QualifiedName.InternalDataPointsAndDataPointViewsAssociation, repository);
        }

        /// <summary>
        /// Data point views are not sorted, so the predecessor is handed on unchanged.
        /// </summary>
        public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
        {
            Execute(copyTarget, copyMe, repository);
            return new DuplicationResult(predecessor);
        }
    }
}
