using System.Collections.Generic;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// Attribute overrides (value, range, unit, hint) of a parameter that apply when the dependency conditions hold.
    /// </summary>
    public interface IParameterSetAttribute
    {
        IEnumerable<string> DependencyConditions { get; }

        string Value { get; }

        string Min { get; }

        string Max { get; }

        string Unit { get; }

        ObvobexHintEnum? ObvobexHint { get; }
    }
}
