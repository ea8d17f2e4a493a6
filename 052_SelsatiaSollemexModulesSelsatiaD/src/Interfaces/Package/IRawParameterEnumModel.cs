/*
 * Raw enum parameter: a list of string values and a string default.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterEnumModel : IRawParameterModelBase
    {
        IEnumerable<string> Values { get; }

        string DefaultValue { get; }
    }
}
