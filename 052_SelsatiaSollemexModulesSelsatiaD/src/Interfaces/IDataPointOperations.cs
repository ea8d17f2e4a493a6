/*
 * Builds device data points from package definitions: one call fills a channel model's data points
 * from a package channel using a repository, and the other creates one data point under a parent
 * id.
 */
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    public interface IDataPointOperations
    {
        void CreateValidDataPointsOfChannel(Core.Contracts.IChannelModel channelModel, Core.Contracts.Package.IPackageChannelModel channel, IRepository repository);
        IDeviceDataPointModel CreateDataPoint(Core.Contracts.Package.IPackageDataPointModel dataPoint, IIdObject parentId);
    }
}
