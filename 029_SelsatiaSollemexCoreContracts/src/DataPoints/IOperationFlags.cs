using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// KNX communication flags of a data point, with deferred change events.
   /// </summary>
   public interface IOperationFlags : IDeferredPropertyEventing, INotifyChangedEventDeferred
   {
      /// <summary>
      /// Indicates the read flag for receiving.
      /// </summary>
      bool Read { get; set; }

      /// <summary>
      /// Indicates the write flag for sending.
      /// </summary>
      bool Write { get; set; }

      /// <summary>
      /// Event flag; its exact meaning is not stated here.
      /// </summary>
      bool Event { get; set; }
   }
}
