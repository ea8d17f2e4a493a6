/*
 * Copies a single KNX data point during copy-paste. The duplicator clones the source under a new
 * id built from the target and the KnxDataPoints qualified name, and the clone is created in the
 * repository. No children or associations are handled, making it a leaf step for parent copies
 * such as channels.
 */
namespace Selsatia.Sollemex.Core.Buildings.CopyPaste {
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Operations;
    using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
    using Selsatia.Sollemex.Universal.Types;

    public class KnxDataPointDuplicateOperation : IParentChildDuplicateOperation {
        readonly IModelDuplicator duplicator;

        public KnxDataPointDuplicateOperation(IModelDuplicator duplicator)
        {
            this.duplicator = duplicator;
        }

        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            // The id is derived from copyTarget, so the copy is keyed under the paste target
            // rather than under the source's parent.
            var dataPoint = duplicator.Execute<IKnxDataPointModel>(copyMe, IdObject.CreateNewId(copyTarget, QualifiedName.KnxDataPoints));
            repository.Create(dataPoint);
        }

        public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
        {
            throw new NotImplementedException("KnxDataPointDuplicateOperation is not yet aware that you plan to sort knx data points with smart indices!");
        }
    }
}
