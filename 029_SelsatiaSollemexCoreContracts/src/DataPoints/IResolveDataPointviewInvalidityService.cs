/*
 * Declares removal, within the given repository, of the references held by a channel view model.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IResolveDataPointviewInvalidityService
   {
      void RemoveReferences(IChannelviewModel channelView, IRepository repository);
   }
}
