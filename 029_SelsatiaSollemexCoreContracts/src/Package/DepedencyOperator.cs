using Selsatia.Sollemex.Universal.Converter;
using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Represents all valid dependency operator types of package xml.
    /// </summary>
    [TypeConverter(typeof(UpperCaseEnumTypeConverter<DepedencyOperator>))]
    public enum DepedencyOperator
    {
        /// <summary>
        /// The and
        /// </summary>
        And,
        Match
    }
}
