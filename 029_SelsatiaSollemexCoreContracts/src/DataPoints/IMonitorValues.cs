using System.ComponentModel;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// Keeps the latest and previous values of a monitored data point as text.
   /// </summary>
   public interface IMonitorValues : INotifyPropertyChanged
   {
      /// <summary>
      /// The current Value.
      /// </summary>
      string NewValue { get; set; }

      /// <summary>
      /// The previous changed value.
      /// </summary>
      string OldValue { get; set; }

      /// <summary>
      /// While disabled, incoming device values do not change NewValue or OldValue.
      /// </summary>
      void DisableGdsValueUpdates();

      void EnableGdsValueUpdates();

      /// <summary>
      /// Moves NewValue to OldValue and sets the new one.
      /// </summary>
      void UpdateValues(IGdsEventForValueChanged newGdsDataPointValue);
   }
}
