/*
 * Holds the object, name and target shared by the reposition jobs and runs each job through
 * Execute. Execute first rebinds the lazy name lookup to the given repository, then calls the
 * subclass's ExecuteInternal. ReorderedEntityName resolves that lookup on demand.
 */
namespace Selsatia.Sollemex.Core.Ui.Buildings.Reordering
{
    using System;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Buildings;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;

    public abstract class RepositionRequestBase<T> : IRepositionRequest<T> where T : ISerializedServiceObject
    {
        protected RepositionRequestBase(T serializedServiceObject, QualifiedName collectionOrAssociationName, IIdObject target)
        {
            this.TargetId = target;
            this.SerializedServiceObject = serializedServiceObject;
            this.CollectionOrAssociationName = collectionOrAssociationName;
        }

        public T SerializedServiceObject { get; set; }

        public QualifiedName CollectionOrAssociationName { get; }

        /// <summary>
        /// Evaluated on first read, not during Execute. The name therefore comes from the
        /// repository as it stands at that read, after the job has run.
        /// </summary>
        public string ReorderedEntityName => this.GetNameOfEntity.Value;

        /// <summary>
        /// Defaults to true; MoveEntityJob overrides it to false.
        /// </summary>
        public virtual bool HasUnsavedChange => true;

        protected Lazy<string> GetNameOfEntity { get; private set; } = new Lazy<string>();

        protected IIdObject TargetId { get; }

        public void Execute(ISmartIndex newIndex, IRepository repository)
        {
            // Each Execute replaces the lookup with one bound to this repository. The
            // null-conditional makes the name null when no INamedEntity is found for the id.
            this.GetNameOfEntity = new Lazy<string>(() => repository.GetById<INamedEntity>(this.SerializedServiceObject.Id)?.EntityName);
            this.ExecuteInternal(newIndex, repository);
        }

        protected abstract void ExecuteInternal(ISmartIndex newIndex, IRepository repository);
    }
}
