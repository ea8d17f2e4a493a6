namespace Selsatia.Sollemex.Core.Contracts.Validation
{
    /// <summary>
    /// Results should be made here rather than through their own implementations.
    /// </summary>
    public interface IRestrictionResultFactory
    {
        /// <summary>
        /// Create a Restriction result which signaling "ok".
        /// </summary>
        IRestrictionResult CreateValidRestrictionResult();

        /// <summary>
        /// Create a Restriction result which signaling "not ok".
        /// </summary>
        /// <param name="errorMessage">error message</param>
        /// <returns></returns>
        IRestrictionResult CreateInvalidRestrictionResult(string errorMessage = null);
    }
}
