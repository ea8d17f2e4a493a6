/*
 * Wraps an association repository so that writes are logged for undo, while reads and lookups pass
 * straight through to the wrapped repository. Insert stores through the wrapped repository and
 * then runs an insert-association command with the new id. Delete hands the id to a
 * delete-association command. Each command comes from an undo log context. That context is either
 * one fixed context given at construction or, with the stack constructor, one that the stack
 * creates on every write.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Data.Queryable;
using Selsatia.BaseSystem.Url;
using System;
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Data.Undo
{
    public class UndoAssociationRepository : IAssociationRepository, IQueryableAssociationRepository
    {
        private readonly IAssociationRepository repository;
        private readonly IUndoLogContext context;
        private readonly IUndoStack undoStack;

        /// <summary>
        /// With this constructor context stays null, so GetCurrentContext asks undoStack for a
        /// context on each write.
        /// </summary>
        public UndoAssociationRepository(IAssociationRepository repository, IUndoStack undoStack)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");
            if (undoStack == null)
                throw new ArgumentNullException("undoStack");
            this.repository = repository;
            this.undoStack = undoStack;
        }

        /// <summary>
        /// With this constructor undoStack stays null, and every write is recorded through the one
        /// supplied context.
        /// </summary>
        public UndoAssociationRepository(IAssociationRepository repository, IUndoLogContext context)
        {
            if (repository == null)
                throw new ArgumentNullException("repository");
            if (context == null)
                throw new ArgumentNullException("context");
            this.repository = repository;
            this.context = context;
        }

        public IEnumerable<IAssociation> FindByRelatedId(EntityKey relatedId, string associationUid)
        {
            return repository.FindByRelatedId(relatedId, associationUid);
        }

        public IEnumerable<IAssociation> FindByRelatedId(EntityKey relatedId)
        {
            return repository.FindByRelatedId(relatedId);
        }

        public IEnumerable<IAssociation> FindByRelatedIds(IEnumerable<EntityKey> relatedIds)
        {
            return repository.FindByRelatedIds(relatedIds);
        }

        public IEnumerable<KeyValuePair<string, string>> GetAllAssociationKeys()
        {
            return repository.GetAllAssociationKeys();
        }

        public string CreateAssociationKey(string associationUid, EntityKey fromEntityId, EntityKey toEntityId)
        {
            return repository.CreateAssociationKey(associationUid, fromEntityId, toEntityId);
        }

        public IAssociation GetById(EntityKey id)
        {
            return repository.GetById(id);
        }

        public IAssociation Insert(EntityKey primaryKey, RestUri associationEntityUrl, EntityKey end1, EntityKey end2, string associationUid, bool removable, string sortIndex1, string sortIndex2)
        {
            // The row is stored first because the command needs the Id of the returned
            // association; on a null result no command is run and null is returned.
            var association = repository.Insert(primaryKey, associationEntityUrl, end1, end2, associationUid, removable, sortIndex1, sortIndex2);
            if (association != null)
            {
                GetCurrentContext().CreateInsertAssociationCommand().Execute(association.Id);
            }
            return association;
        }

        public bool Delete(IAssociation association)
        {
            return Delete(association.Id);
        }

        /// <summary>
        /// Only the delete-association command is run with the id; the wrapped repository's delete
        /// is not called here. True is returned once Execute has returned without throwing.
        /// </summary>
        public bool Delete(EntityKey id)
        {
            GetCurrentContext().CreateDeleteAsscoiationCommand().Execute(id);

            return true;
        }

        public bool DoesAssociationExist(EntityKey end1, EntityKey end2, string associationUid, IDictionary<string, IList<string>> associationCache)
        {
            return repository.DoesAssociationExist(end1, end2, associationUid, associationCache);
        }

        public bool Exists(EntityKey id)
        {
            return repository.Exists(id);
        }

        public IEnumerable<IAssociation> Get(IQuery query)
        {
            return repository.Get(query);
        }

        /// <summary>
        /// The fixed context is used when present. Otherwise CreateContext is called again on every
        /// write, so writes through a stack-built instance do not share one context held here.
        /// </summary>
        private IUndoLogContext GetCurrentContext()
        {
            return context ?? undoStack.CreateContext();
        }
    }
}
