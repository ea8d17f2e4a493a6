/*
 * Exposes a settable two-level string map from outer keys to key-value pairs.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
    using System.Collections.Generic;

    public interface IGdsParameterSet
    {
        IDictionary<string, IDictionary<string, string>> ParameterSet { get; set; }
    }
}
