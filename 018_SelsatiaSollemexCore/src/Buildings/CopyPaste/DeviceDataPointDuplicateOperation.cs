/*
 * Copies a single device data point during copy-paste. The duplicator clones the source under a
 * new id built from the target and the DeviceDataPoints qualified name, and the clone is created
 * in the repository. Nothing beneath it is copied, so it serves as a leaf step for parents such as
 * channel copies.
 */
namespace Selsatia.Sollemex.Core.Buildings.CopyPaste {
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Operations;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
    using Selsatia.Sollemex.Universal.Types;

    public class DeviceDataPointDuplicateOperation : IParentChildDuplicateOperation {
        readonly IModelDuplicator duplicator;

        public DeviceDataPointDuplicateOperation(IModelDuplicator duplicator)
        {
            this.duplicator = duplicator;
        }

        public void Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository)
        {
            // The id comes from copyTarget, not copyMe, so the copy belongs to the paste target
            // rather than the source's owner.
            var dataPoint = duplicator.Execute<IDeviceDataPointModel>(copyMe, IdObject.CreateNewId(copyTarget, QualifiedName.DeviceDataPoints));
            repository.Create(dataPoint);
        }

        public IDuplicationResult Execute(IServiceObject copyTarget, IServiceObject copyMe, IRepository repository, ISmartIndex predecessor)
        {
            throw new NotImplementedException("DeviceDataPointDuplicateOperation is not yet aware that you plan to sort device data points with smart indices!");
        }
    }
}
