namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// A result of an <see cref="IErrorLocalizationService"/> operation.
    /// </summary>
    public interface IErrorLocalizationResult
    {
        /// <summary>
        /// Gets a value indicating whether the operation on an <see cref="IErrorLocalizationService"/> was successfull or not.
        /// </summary>
        bool LocalizationSucceeded { get; }

        /// <summary>
        /// The resulting text (could be empty if non matching exists).
        /// </summary>
        string LocalizedText { get; }
    }
}
