/*
 * Finds the commissioning upload GUID recorded for a device in a zipped project stream. The stream
 * passes through CloneStream and the injected createZipEntries factory. CreateModel turns every
 * file under the device commissioning snapshots into a snapshot model. The model whose DeviceId
 * equals the device's supplies the GUID.
 */
namespace Selsatia.Sollemex.Core.Device
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    using Universal.Extensions;
    using Universal.Interfaces.Helper;
    using Universal.Types;

    using Contracts.Commissioning;
    using Contracts.Device;
    using Project;

    internal class CommissioningUploadGuidProvider : ICommissioningUploadGuidProvider
    {
        private readonly IKeyFactory keyFactory;
        private readonly IModelXmlFactory modelFactory;
        private readonly Func<MemoryStream, string, IEntries> createZipEntries;

        public CommissioningUploadGuidProvider(
            IKeyFactory keyFactory,
            IModelXmlFactory modelFactory,
            Func<MemoryStream, string, IEntries> createZipEntries)
        {
            this.keyFactory = keyFactory;
            this.modelFactory = modelFactory;
            this.createZipEntries = createZipEntries;
        }

        /// <inheritdoc />
        public string GetCommissioningUploadGuid(IPhysicalDeviceModel device, MemoryStream deviceStream)
        {
            // A null stream, a missing factory or a factory that yields no entries each give null.
            if (deviceStream is not null)
            {
                var deviceStreamClone = deviceStream.CloneStream();

                var modelInformations = this.createZipEntries?.Invoke(deviceStreamClone, Path.GetTempFileName());
                if (modelInformations is null)
                {
                    return null;
                }

                // SingleOrDefault yields null when no snapshot matches, and the ?. then returns
                // null; it throws when two or more snapshots carry the same DeviceId.
                return modelInformations.GetFiles(QualifiedName.Devices, QualifiedName.CommissioningSnapshots)
                    .Select(this.CreateModel)
                    .SingleOrDefault(snapshotModel => snapshotModel.DeviceId == device.DeviceId)
                    ?.CommissioningUploadGuid;
            }

            return null;
        }

        private ICommissioningSnapshotModel CreateModel(IFileAccessItem arg)
        {
            using var guidStream = arg.Open();
            // The key comes from the entry's file name. The factory result is cast, so an object
            // that is not an ICommissioningSnapshotModel throws.
            var key = this.keyFactory.Create(arg.FileName).IdObject;
            return (ICommissioningSnapshotModel)this.modelFactory.CreateServiceObject(EntityType.CommissioningSnapshot, XElement.Load(guidStream), key);
        }
    }
}
