using System;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// The implementation of this interface is only specific for display names in sensor channels.
   /// </summary>
   public interface IDataPointDisplayNameResolver
   {
      /// <summary>
      /// Callers should check this before UpdateDisplayName, because the resolver only covers names
      /// in sensor channels.
      /// </summary>
      bool CanUpdateDisplayName(IDataPointModel dataPointModel);
      /// <summary>
      /// The name is pushed through setProperty, and host ties the change listener's lifetime to
      /// the host through weak events.
      /// </summary>
      void UpdateDisplayName(IDataPointModel dataPointModel, Action<string> setProperty, IWeakEventListenerHost host);
   }
}
