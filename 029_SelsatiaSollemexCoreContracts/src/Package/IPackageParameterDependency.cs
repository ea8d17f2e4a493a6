namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a parameter dependency.
    /// </summary>
    public interface IPackageParameterDependency
    {
        /// <summary>
        /// Gets the parameter identifier.
        /// </summary>
        /// <value>
        /// The parameter.
        /// </value>
        string Parameter { get; }

        /// <summary>
        /// Gets the condition value (string.Empty enables, "#0" invert the parameter value).
        /// </summary>
        /// <value>
        /// The condition.
        /// </value>
        string Condition { get; } 
    }
}
