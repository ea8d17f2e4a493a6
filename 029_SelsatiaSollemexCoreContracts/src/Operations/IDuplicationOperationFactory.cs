using System;

namespace Selsatia.Sollemex.Core.Contracts.Operations
{
    /// <summary>
    /// A factory for all duplication operation types.
    /// </summary>
    public interface IDuplicationOperationFactory
    {
        /// <summary>
        /// Gets the registered association duplication operation for a type.
        /// </summary>
        /// <param name="entityType">The service objects type.</param>
        /// <returns>The association duplication operation.</returns>
        IAssociationDuplicateOperation GetAssociationDuplicateOperation(Type entityType);
        /// <summary>
        /// Gets the registered parent child duplication operation for a type.
        /// </summary>
        /// <param name="entityType">The service objects type.</param>
        /// <returns>The parent child duplication operation.</returns>
        IParentChildDuplicateOperation GetParentChildDuplicateOperation(Type entityType);

    }
}
