/*
 * Raw channel reference parameter carrying a list of string values.
 */
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterChannelRefModel : IRawParameterModelBase
    {
        IEnumerable<string> Values { get; }
    }
}
