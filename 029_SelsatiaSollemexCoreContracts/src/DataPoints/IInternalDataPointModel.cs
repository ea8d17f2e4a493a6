using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// Data point inside the device, with the same KNX flag as device data points.
   /// </summary>
   public interface IInternalDataPointModel : IDataPointModel, IDataPointInfo, IDeferredPropertyEventing, INotifyChangedEventDeferred
   {
      /// <summary>
      /// Must be serialized, but no UI is required.
      /// Set this value in channel init.
      /// </summary>
      bool KnxIntegration { get; set; }
   }
}
