/*
 * Picks the first injected display-name resolver that accepts a data point model and lets it
 * deliver the name through the supplied setter callback. When no resolver accepts the model, the
 * callback receives "---" instead.
 */
namespace Selsatia.Sollemex.Core.DataPoints
{
   using System;
   using System.Collections.Generic;
   using System.Linq;
   using Selsatia.Sollemex.Core.Contracts.DataPoints;
   using Selsatia.Sollemex.Universal.Collections;

   /// <summary>Data point name builder factory class.</summary>
   public class DataPointDisplayNameResolverFactory : IDataPointDisplayNameResolverFactory
   {
      private readonly IEnumerable<IDataPointDisplayNameResolver> displayNameResolvers;

      /// <summary>Initializes a new instance of the <see cref="DataPointDisplayNameResolverFactory"/> class.</summary>
      /// <param name="displayNameResolvers">The data name resolvers.</param>
      public DataPointDisplayNameResolverFactory(IEnumerable<IDataPointDisplayNameResolver> displayNameResolvers)
      {
         this.displayNameResolvers = displayNameResolvers;
      }

      /// <inheritdoc />
      public void CreateDisplayName(IDataPointModel dataPointModel, Action<string> setProperty, IWeakEventListenerHost host)
      {
         // Resolvers are tried in enumeration order, so when several accept the same model only
         // the first one is used and the rest are never asked.
         var resolver = this.displayNameResolvers.FirstOrDefault(dnr => dnr.CanUpdateDisplayName(dataPointModel));

         if (resolver != null)
         {
            resolver.UpdateDisplayName(dataPointModel, setProperty, host);
         }
         else
         {
            // The placeholder still goes through the callback, so the caller sees a value even for
            // model types no resolver handles.
            setProperty.Invoke("---");
         }
      }
   }
}
