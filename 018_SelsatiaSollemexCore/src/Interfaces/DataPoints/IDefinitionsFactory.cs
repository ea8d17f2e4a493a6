/*
 * Supplies the built-in definitions, or builds definitions from zero or more XML elements passed
 * through params.
 */
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.Interfaces.DataPoints
{
    public interface IDefinitionsFactory
    {
        IDefinitions BuiltInDefinitions { get; }

        IDefinitions Create(params XElement[] definitionsXml);
    }
}
