/*
 * Resolves objects either by a runtime Type or by a generic type argument, optionally with Autofac
 * typed parameters. The parameterless generic overload returns object, not T.
 */
using System;
using Autofac;

namespace Selsatia.Sollemex.Core.Interfaces.Model
{
    public interface IInternalModelIoCRepository
    {
        object Resolve(Type type);

        T Resolve<T>(params TypedParameter[] parameters);
    
        object Resolve<T>();
    }
}
