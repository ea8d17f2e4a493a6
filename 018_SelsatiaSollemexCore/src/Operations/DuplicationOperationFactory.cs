/*
 * Maps model types to lazily created duplication operations, using one table for association
 * operations and one for parent-child operations. The constructor fills both tables from
 * metadata-tagged registrations, keyed by each registration's Model type. The two getters return
 * the operation of the first key that the requested type is assignable to, and create that
 * operation only at that moment.
 */
namespace Selsatia.Sollemex.Core.Operations
{
    using System;
    using Selsatia.Sollemex.Core.Contracts.Operations;
    using System.Collections.Generic;
    using System.Linq;
    using Autofac.Features.Metadata;

    /// <summary>Defines the <see cref="DuplicationOperationFactory" />.</summary>
    public class DuplicationOperationFactory : IDuplicationOperationFactory
    {
        /// <summary>Defines the association operation list with its type.</summary>
        private readonly IDictionary<Type, Lazy<IAssociationDuplicateOperation>> assocOperationList = new Dictionary<Type, Lazy<IAssociationDuplicateOperation>>();

        /// <summary>Defines the parent operation list with its type.</summary>
        private readonly IDictionary<Type, Lazy<IParentChildDuplicateOperation>> parentOperationList = new Dictionary<Type, Lazy<IParentChildDuplicateOperation>>();

        /// <summary>Initializes a new instance of the <see cref="DuplicationOperationFactory"/> class.</summary>
        /// <param name="assocOperationMetaDataCollection">The IAssociationDuplicateOperation collection.</param>
        /// <param name="parentOperationMetaDataCollection">The IParentChildDuplicateOperation collection.</param>
        public DuplicationOperationFactory(IEnumerable<Meta<Lazy<IAssociationDuplicateOperation>, DuplicateMetaData>> assocOperationMetaDataCollection, IEnumerable<Meta<Lazy<IParentChildDuplicateOperation>, DuplicateMetaData>> parentOperationMetaDataCollection)
        {
            foreach (var assocMetaData in assocOperationMetaDataCollection)
            {
                // Dictionary.Add throws ArgumentException when two registrations declare the same
                // Model type, so each model type can carry only one association operation.
                this.assocOperationList.Add(assocMetaData.Metadata.Model, assocMetaData.Value);
            }

            foreach (var parentMetaData in parentOperationMetaDataCollection)
            {
                // The same one-registration-per-Model rule applies to parent-child operations.
                this.parentOperationList.Add(parentMetaData.Metadata.Model, parentMetaData.Value);
            }
        }

        /// <inheritdoc />
        public IAssociationDuplicateOperation GetAssociationDuplicateOperation(Type entityType)
        {
            // IsAssignableFrom lets a key that is a base type or interface match derived types
            // too. For example, a key IAssociationModel matches any class implementing it. When
            // several keys match, the first in the dictionary's enumeration wins. No match gives a
            // default pair whose null Value makes the result null, and Value?.Value creates the
            // operation on first lookup.
            return this.assocOperationList.FirstOrDefault(me => me.Key.IsAssignableFrom(entityType)).Value?.Value;
        }

        /// <inheritdoc />
        public IParentChildDuplicateOperation GetParentChildDuplicateOperation(Type entityType)
        {
            // Same lookup as for association operations, run over the parent-child table.
            return this.parentOperationList.FirstOrDefault(me => me.Key.IsAssignableFrom(entityType)).Value?.Value;
        }
    }
}
