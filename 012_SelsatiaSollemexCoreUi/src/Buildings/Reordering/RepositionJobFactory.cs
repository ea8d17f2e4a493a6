/*
 * Chooses one of four reposition jobs. The choice rests on the drag-drop operation (Move or
 * Reorder) and the runtime type of the serialized object (entity or association). The job is then
 * built through the matching injected delegate, and the factory itself only routes the three
 * arguments. Any other operation, or an object that implements neither ISerializedEntity nor
 * ISerializedAssociationObject, leaves the result null, so callers must check it before executing.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings.Reordering
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Core.Contracts.DragDrop;
    using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.Universal.Types.DragDrop;

    public class RepositionJobFactory : IRepositionJobFactory
    {
        /// <summary>
        /// There is one creation delegate per pair of operation and object kind. All four receive
        /// the same three arguments in the same order: object, name and target.
        /// </summary>
        private readonly Func<ISerializedEntity, QualifiedName, IIdObject, MoveEntityJob> createMoveEntityJob;
        private readonly Func<ISerializedEntity, QualifiedName, IIdObject, ReorderEntityJob> createReorderEntityJob;

        private readonly Func<ISerializedAssociationObject, QualifiedName, IIdObject, MoveAssociationJob> createMoveAssociationJob;
        private readonly Func<ISerializedAssociationObject, QualifiedName, IIdObject, ReorderAssociationJob> createReorderAssociationJob;

        /// <summary>
        /// The parameter order is move entity, move association, reorder entity, reorder
        /// association. This differs from the field order, so anything wiring these by position
        /// must follow it.
        /// </summary>
        public RepositionJobFactory(
            Func<ISerializedEntity, QualifiedName, IIdObject, MoveEntityJob> createMoveEntityJob,
            Func<ISerializedAssociationObject, QualifiedName, IIdObject, MoveAssociationJob> createMoveAssociationJob,
            Func<ISerializedEntity, QualifiedName, IIdObject, ReorderEntityJob> createReorderEntityJob,
            Func<ISerializedAssociationObject, QualifiedName, IIdObject, ReorderAssociationJob> createReorderAssociationJob)
        {
            this.createMoveEntityJob = createMoveEntityJob;
            this.createMoveAssociationJob = createMoveAssociationJob;
            this.createReorderEntityJob = createReorderEntityJob;
            this.createReorderAssociationJob = createReorderAssociationJob;
        }

        /// <summary>
        /// T is unconstrained, so dispatch rests on the value's runtime type. For example, Reorder
        /// with an object implementing ISerializedAssociationObject yields a ReorderAssociationJob,
        /// and Move with an ISerializedEntity yields a MoveEntityJob.
        /// </summary>
        public IRepositionRequest Create<T>(DragDropOperations dragDropOperation, T serializedServiceObject, QualifiedName associationOrChildCollectionName, IIdObject targetEntityOrAssociation)
        {
            // Stays null when no case below matches.
            IRepositionRequest repositionRequest = null;
            switch (dragDropOperation)
            {
                case DragDropOperations.Move:
                    switch (serializedServiceObject)
                    {
                        // The entity pattern is tested first. An object implementing both
                        // interfaces is therefore treated as an entity.
                        case ISerializedEntity serializedEntity:
                            repositionRequest = this.createMoveEntityJob.Invoke(serializedEntity, associationOrChildCollectionName, targetEntityOrAssociation);
                            break;
                        case ISerializedAssociationObject serializedAssociation:
                            repositionRequest = this.createMoveAssociationJob.Invoke(serializedAssociation, associationOrChildCollectionName, targetEntityOrAssociation);
                            break;
                    }

                    break;
                case DragDropOperations.Reorder:
                    switch (serializedServiceObject)
                    {
                        case ISerializedEntity serializedEntity:
                            repositionRequest = this.createReorderEntityJob.Invoke(serializedEntity, associationOrChildCollectionName, targetEntityOrAssociation);
                            break;
                        case ISerializedAssociationObject serializedAssociation:
                            repositionRequest = this.createReorderAssociationJob.Invoke(serializedAssociation, associationOrChildCollectionName, targetEntityOrAssociation);
                            break;
                    }

                    break;
            }

            // Null for an unknown operation or an unrecognised object type.
            return repositionRequest;
        }
    }
}
