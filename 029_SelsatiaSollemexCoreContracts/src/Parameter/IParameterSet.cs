/*
 * An enumerable set of parameters, keyed itself, whose parameters can be looked up and tested by
 * key.
 */
namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    using System.Collections.Generic;

    public interface IParameterSet : IEnumerable<IParameter>
    {
        string Key { get; set; }

        IParameter this[string key] { get; }

        bool ContainsKey(string key);
    }
}
