namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// When RestrictionOk is true the message is not relevant.
    /// </summary>
    public interface IRestrictionResult
    {
        /// <summary>
        /// Validation for Restriction Rules.
        /// </summary>
        bool RestrictionOk { get; }

        /// <summary>
        /// Error Message if validation has error.
        /// </summary>
        string RestrictionErrorMessage { get; }
    }
}
