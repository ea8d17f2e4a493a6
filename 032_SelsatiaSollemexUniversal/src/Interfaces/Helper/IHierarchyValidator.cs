namespace Selsatia.Sollemex.Universal.Interfaces.Helper
{
    using System;

    /// <summary>
    /// This tests whether the id appears among the parent ids of the target.
    /// </summary>
    public interface IHierarchyValidator
    {
        /// <summary>
        /// Checks if any parent id of the target uri matches a given id.
        /// </summary>
        bool Check(Uri target, string id);
    }
}
