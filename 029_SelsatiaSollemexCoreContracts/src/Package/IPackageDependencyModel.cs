using System.Text.RegularExpressions;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a package resource dependecy.
    /// </summary>
    public interface IPackageDependencyModel
    {
        /// <summary>
        /// Gets the attribute for a condition.
        /// </summary>
        /// <value>
        /// The attribute.
        /// </value>
        string Attribute { get; }

        /// <summary>
        /// Gets the dependency condition value regular expression.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        Regex Value { get; }
    }
}
