/*
 * Generic factory that turns raw TSource models into definitions keyed by string, taking extra
 * untyped arguments.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IDefinitionsSubFactory<TDefinition, in TSource> where TSource : class
    {
        IDictionary<string, TDefinition> Create(IEnumerable<TSource> rawModels, params object[] args);
    }
}
