/*
 * Raw change attributes: the dependency parameter keys and a list of set attributes.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterChangeAttributes
    {
        IEnumerable<string> DependencyParameter { get; }

        IEnumerable<IRawParameterSetAttribute> SetAttributes { get; }
    }
}
