namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    /// <summary>
    /// Defines an operation that ordered the assoziation.
    /// </summary>
    public interface ICreateOrderedAssociationOperation : ICreateAssociationOperation
    {
        /// <summary>
        /// Clears the internal order cache.
        /// </summary>
        void ClearCache();
    }
}
