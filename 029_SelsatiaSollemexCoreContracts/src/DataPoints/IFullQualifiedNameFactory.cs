using System;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// From SyriTro DataModel concept, the name of an addressable logical name has not only to be unique within collection.
   /// Hence a strategy (implementation) is used to create such a name. This is the fully qualified name for data points.
   /// </summary>
   public interface IFullQualifiedNameFactory
   {
      /// <summary>
      /// Fluent builder: StartOn picks the leaf, then call Create or CreateLazy last.
      /// </summary>
      IFullQualifiedNameFactory StartOn(IGdsObject leaf);

      /// <summary>
      /// Entities matching the predicate are left out of the name.
      /// </summary>
      IFullQualifiedNameFactory Skip(Func<IEntityModel, bool> skip);

      /// <summary>
      /// Sets a value on every change.
      /// </summary>
      /// <param name="setProperty"></param>
      /// <returns></returns>
      IFullQualifiedNameFactory OnUpdateSetProperty(Action<string> setProperty);

      /// <summary>
      /// To release values when GC is run.
      /// </summary>
      /// <param name="weakEventListenerHost"></param>
      /// <returns></returns>
      IFullQualifiedNameFactory Register(IWeakEventListenerHost weakEventListenerHost);

      /// <summary>
      /// Creates a lazy instance.
      /// </summary>
      /// <returns></returns>
      Lazy<string> CreateLazy();

      /// <summary>
      /// Creates the name and invokes the OnUpate method.
      /// </summary>
      void Create();
   }
}
