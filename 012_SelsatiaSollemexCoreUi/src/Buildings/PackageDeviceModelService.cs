/*
 * Finds a function channel model inside one device package. The package model is either passed in
 * directly or looked up by id in the available package collection. GetFunctionChannel searches the
 * functions of every sub-device for the channel.
 */
using System.Linq;

using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Core.Ui.Buildings
{
    internal class PackageDeviceModelService : IPackageDeviceModelService
    {
        private readonly IPackageDeviceModel packageDeviceModel;

        public PackageDeviceModelService(IPackageDeviceModel packageDeviceModel)
        {
            this.packageDeviceModel = packageDeviceModel;
        }

        public PackageDeviceModelService(string devicePackageId, IAvailableDevicePackageCollection packageCollection)
            : this(packageCollection[devicePackageId])
        {
        }

        public IPackageFunctionChannelModel GetFunctionChannel(string functionUrn, string channelTypeId)
        {
            // The first function whose TypeUrn equals functionUrn is used, and then its first
            // channel whose Id equals channelTypeId. Only channels that implement
            // IPackageFunctionChannelModel are considered. Either First call throws
            // InvalidOperationException when nothing matches.
            return packageDeviceModel.SubDevices
                .SelectMany(sd => sd.Functions)
                .First(fn => fn.TypeUrn.Equals(functionUrn))
                .Channels.OfType<IPackageFunctionChannelModel>()
                .First(ch => ch.Id.Equals(channelTypeId));
        }
    }
}
