using System;
using Autofac;

namespace Selsatia.Sollemex.Core.Contracts.DataPoints
{
   /// <summary>
   /// Internal repository to get IoC-Instances. Do not use it in presentation layer.
   /// </summary>
   public interface IInternalModelIoCRepository
   {
      object Resolve(Type type);

      /// <summary>
      /// Typed parameters go to the constructor by parameter type.
      /// </summary>
      T Resolve<T>(params TypedParameter[] parameters);

      /// <summary>
      /// Returns object although it is generic, so callers must cast.
      /// </summary>
      object Resolve<T>();
   }
}
