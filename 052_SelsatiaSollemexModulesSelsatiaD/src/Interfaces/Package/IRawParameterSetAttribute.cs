/*
 * One raw set attribute with its dependency conditions: value, min, max and unit as strings, plus
 * an optional ObvobexHint.
 */
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IRawParameterSetAttribute
    {
        IEnumerable<string> DependencyConditions { get; }
        string Value { get; }
        string Min { get; }
        string Max { get; }
        string Unit { get; }
        ObvobexHintEnum? ObvobexHint { get; }
    }
}
