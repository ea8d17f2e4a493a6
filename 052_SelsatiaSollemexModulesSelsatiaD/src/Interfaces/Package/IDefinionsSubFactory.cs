/*
 * Contract for turning raw source models, plus extra untyped arguments, into definitions keyed by
 * string.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package {
  public interface IDefinionsSubFactory<TDefinition, in TSource> where TSource : class {
    IDictionary<string, TDefinition> Create(IEnumerable<TSource> rawModels, params object[] args);
  }
}
