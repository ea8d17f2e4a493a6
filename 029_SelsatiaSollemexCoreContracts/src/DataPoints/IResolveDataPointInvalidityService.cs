/*
 * Declares how data points are traced and detached: navigation information for a set of data
 * points, the service objects that use one, and removal of references within a repository. Removal
 * has overloads for one or many data points and for one or many channels.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IResolveDataPointInvalidityService
   {
      IEnumerable<INavigationInformation> GetNavigationInformation(
         IEnumerable<IDataPointModel> dataPoints);

      IEnumerable<IServiceObject> GetUsingObjects(IDataPointModel dataPointModel);

      void RemoveReferences(IDataPointModel dataPointModel, IRepository repository);

      void RemoveReferences(IEnumerable<IDataPointModel> dataPointModel, IRepository repository);

      void RemoveReferences(IChannelModel channelModel, IRepository repository);

      void RemoveReferences(IEnumerable<IChannelModel> channelModels, IRepository repository);
   }
}
