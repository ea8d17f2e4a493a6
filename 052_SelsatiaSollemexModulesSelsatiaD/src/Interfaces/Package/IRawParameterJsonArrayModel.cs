/*
 * Raw parameter whose JSON definitions are kept as XML elements.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterJsonArrayModel : IRawParameterModelBase
    {
        IEnumerable<XElement> JsonDefinitions { get; }
    }
}
