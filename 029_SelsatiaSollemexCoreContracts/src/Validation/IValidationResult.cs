namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// Provides result for Validation
    /// </summary>
    public interface IValidationResult
    {
        /// <summary>
        /// In result filter there exist warnings?
        /// </summary>
        bool HasWarnings { get; }

        /// <summary>
        /// In result filter there exist errors?
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        /// Gets the messages.
        /// </summary>
        /// <value>The messages.</value>
        ValidationMessage[] Messages { get; }
    }
}
