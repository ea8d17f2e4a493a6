using System.Collections.Generic;

namespace Selsatia.BaseSystem.Data.Filter
{
    /// <summary>
    /// Filter run on entity content for the operations listed in TargetOperations. Execute takes an
    /// immutable string and returns nothing, so a filter can only reject content by throwing, for
    /// example EntityFilterException.
    /// </summary>
    public interface IXmlEntityContentFilter
    {
        /// <summary>
        /// Gets the target operations.
        /// </summary>
        /// <value>The target operations.</value>
        IEnumerable<Operation> TargetOperations { get; }

        /// <summary>
        /// Executes the filter, that is performs the filter function.
        /// </summary>
        /// <param name="entity">The entity.</param>
        void Execute(string entity);
    }

    /// <summary>
    /// Represents the supported operations.
    /// </summary>
    public enum Operation
    {
        /// <summary>
        /// Filter before insert.
        /// </summary>
        BeforeInsert,

        /// <summary>
        /// Filter after insert.
        /// </summary>
        AfterInsert,

        /// <summary>
        /// Filter before update.
        /// </summary>
        BeforeUpdate,

        /// <summary>
        /// Filter after update.
        /// </summary>
        AfterUpdate,

        /// <summary>
        /// Filter after get(read).
        /// </summary>
        AfterGet,

        /// <summary>
        /// Other names of the filters before insert and before update.
        /// </summary>
        Create = BeforeInsert,
        Update = BeforeUpdate
    }
}
