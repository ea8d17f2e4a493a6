/*
 * A settable data holder for one attribute assignment: its dependency conditions, an optional
 * value, limits and unit kept as strings, and an optional hint. It serves both the parameter and
 * the package set-attribute interfaces.
 */
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Ui.Parameter.Models
{
    public class ParameterSetAttribute : IParameterSetAttribute, IPackageParameterSetAttribute
    {
        #region IParameterSetAttribute Members
        public IEnumerable<string> DependencyConditions { get; set; }

        public string? Value { get; set; }
        public string? Min { get; set; }
        public string? Max { get; set; }
        public string? Unit { get; set; }

        public Universal.Types.ObvobexHintEnum? ObvobexHint { get; set; }
        #endregion
    }
}
