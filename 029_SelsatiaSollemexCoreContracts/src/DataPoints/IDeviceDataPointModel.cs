using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// Data point that belongs to a device channel.
   /// </summary>
   public interface IDeviceDataPointModel : IDataPointModel, IDataPointInfo, IDeferredPropertyEventing, INotifyChangedEventDeferred
   {
      /// <summary>
      /// The object ID is kept apart from Index, which is the position in the channel.
      /// </summary>
      string ObjectId { get; set; }

      /// <summary>
      /// Zero based index within parent channel.
      /// </summary>
      int Index { get; set; }

      /// <summary>
      /// Must be serialized, but no UI is required.
      /// Set this value in channel init.
      /// </summary>
      bool KnxIntegration { get; set; }
   }
}
