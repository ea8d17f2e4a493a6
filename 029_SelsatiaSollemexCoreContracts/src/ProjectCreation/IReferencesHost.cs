namespace Selsatia.Sollemex.Core.Contracts.ProjectCreation
{
    using System.Collections.Generic;

    /// <summary>
    /// Allows implementing class to keep track on which typed objects are used by this instance.
    /// </summary>
    public interface IReferencesHost
    {
        /// <summary>
        /// Gets all referenced IdObjects
        /// </summary>
        IEnumerable<int> RefIds { get; }
    }
}
