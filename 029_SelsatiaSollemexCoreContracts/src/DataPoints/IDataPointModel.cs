/*
 * Extends the data point info contract with deferred property eventing, a set of monitor values
 * and a method that applies a value-changed event.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDataPointModel : IDataPointInfo, IDeferredPropertyEventing, INotifyChangedEventDeferred
   {
      IMonitorValues MonitorValues{get;}

      void UpdateGdsValue(IGdsEventForValueChanged newValue);
   }
}
