/*
 * Looks up data point and channel definitions, either by package id or by an object below a
 * physical device. Data point collections come in synchronous and asynchronous forms, single data
 * points only synchronously, and channel and channel data point lookups only asynchronously.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    public interface IPackageDefinitionProvider
    {
        IEnumerable<IDataPointDefinition> GetDataPointCollection(IServiceObject childOfPhysicalDevice);
        Task<IEnumerable<IDataPointDefinition>> GetDataPointCollectionAsync(IServiceObject childOfPhysicalDevice);
        /// <summary>
        /// Takes an explicit repository, unlike the other object-based lookups.
        /// </summary>
        IDataPointDefinition GetDataPoint(string dataPointUrn, IServiceObject childOfPhysicalDevice, IRepository givenRepository);
        IEnumerable<IDataPointDefinition> GetDataPointCollection(string packageId);
        IDataPointDefinition GetDataPoint(string dataPointUrn, string packageId);
        /// <summary>
        /// isAssociated defaults to false here and in GetChannelDataPointAsync.
        /// </summary>
        Task<IChannelDefinition> GetChannelAsync(IServiceObject childOfPhysicalDevice, string channelTypeUrn, bool isAssociated = false);
        Task<IChannelDefinition> GetChannelAsync(string packageId, string channelTypeUrn);
        Task<IChannelDataPointDefinition> GetChannelDataPointAsync(IServiceObject childOfPhysicalDevice, string channelTypeUrn, int index, bool isAssociated = false);
    }
}
