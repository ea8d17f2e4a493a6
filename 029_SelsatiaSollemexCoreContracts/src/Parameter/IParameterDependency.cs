namespace Selsatia.Sollemex.Core.Contracts.Parameter
{
    /// <summary>
    /// Names another parameter and the condition on it that a parameter depends on.
    /// </summary>
    public interface IParameterDependency
    {
        /// <summary>
        /// Gets the parameter identifier.
        /// </summary>
        string Parameter { get; }

        /// <summary>
        /// Gets the condition value (string.Empty enables, "#0" inverts the parameter value).
        /// </summary>
        string Condition { get; }
    }
}
