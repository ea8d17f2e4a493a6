/*
 * Declares creation of a data point display name, passed out through a setter callback and tied to
 * a weak event listener host.
 */
using System;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   public interface IDataPointDisplayNameResolverFactory
   {
      void CreateDisplayName(IDataPointModel dataPointModel, Action<string> setProperty, IWeakEventListenerHost host);
   }
}
