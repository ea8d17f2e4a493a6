using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
   /// <summary>
   /// Finds a device's channels and their data points.
   /// </summary>
   public interface IChannelProvider
   {
      /// <summary>
      /// Name of the collection that holds data points.
      /// </summary>
      QualifiedName DataPointCollectionName { get; }

      IChannelModel GetChannel(IPhysicalDeviceModel deviceModel);

      /// <summary>
      /// Overload that reads from the given repository.
      /// </summary>
      IChannelModel GetChannel(IPhysicalDeviceModel physicalDevice, IRepository repository);

      /// <summary>
      /// If givenRepository is null, the implementation chooses the repository.
      /// </summary>
      IEnumerable<IChannelModel> GetChannelCollection(IPhysicalDeviceModel deviceModel, IRepository givenRepository = null);

      /// <summary>
      /// Gets the whole collection of datapoints used for all (!) channels of a specific device.
      /// Aggregates/ computes the result.
      /// Repository must be set.
      /// </summary>
      /// <param name="physicalDevice"></param>
      /// <returns></returns>
      IEnumerable<IDataPointModel> GetAggregatedDataPointCollectionForAllChannels(IPhysicalDeviceModel physicalDevice = null);

      /// <summary>
      /// Gets the datapoint collection of a physical device.
      /// </summary>
      /// <param name="physicalDevice"></param>
      /// <returns></returns>
      IEnumerable<TDataPoint> GetDataPointCollection<TDataPoint>(IPhysicalDeviceModel physicalDevice )
         where TDataPoint : class;
   }
}
