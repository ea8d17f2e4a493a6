using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using System.Collections.Generic;

namespace Selsatia.Service.Configuration.Data.Undo
{
    /// <summary>
    /// Records the document changes of a repository on the undo stack, as the file repository
    /// does: an update is recorded before it runs, so the old state is kept; an insert after it
    /// runs; a delete only marks the entity, so undo can bring it back.
    /// </summary>
    public class UndoXmlRepository : IXmlEntityRepository
    {
        private readonly IXmlEntityRepository repository;
        private readonly IUndoStack undoStack;
        private readonly IUndoLogContext undoLogContext;

        public UndoXmlRepository(IXmlEntityRepository repository, IUndoStack undoStack)
        {
            this.repository = repository;
            this.undoStack = undoStack;
        }

        public UndoXmlRepository(IXmlEntityRepository repository, IUndoLogContext undoLogContext)
        {
            this.repository = repository;
            this.undoLogContext = undoLogContext;
        }

        public IEnumerator<XmlEntity> GetEnumerator() => repository.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        public XmlEntity Import(XmlEntity entity)
        {
            GetCurrentContext().CreateUpdateXmlCommand().Execute(entity.Id);
            return repository.Import(entity);
        }

        public void Dispose()
        {
        }

        public bool Exists(EntityKey id) => repository.Exists(id);

        public XmlEntity GetById(EntityKey id) => repository.GetById(id);

        public string GetContent(EntityKey id) => repository.GetContent(id);

        public int EntityCount() => repository.EntityCount();

        public void Delete()
        {
            foreach (var id in new List<EntityKey>(repository.GetEntityIds()))
            {
                DeleteById(id);
            }
        }

        public IEnumerable<EntityKey> GetEntityIds() => repository.GetEntityIds();

        public void Create(bool overwriteExisting)
        {
        }

        public XmlEntity Insert(XmlEntity entity)
        {
            var inserted = repository.Insert(entity);
            GetCurrentContext().CreateInsertXmlCommand().Execute(entity.Id);
            return inserted;
        }

        public XmlEntity Update(XmlEntity xmlEntity)
        {
            GetCurrentContext().CreateUpdateXmlCommand().Execute(xmlEntity.Id);
            return repository.Update(xmlEntity);
        }

        public XmlEntity UpdateById(EntityKey id, string newContent)
        {
            GetCurrentContext().CreateUpdateXmlCommand().Execute(id);
            return repository.UpdateById(id, newContent);
        }

        public void Delete(XmlEntity xmlEntity)
        {
            DeleteById(xmlEntity.Id);
        }

        public void DeleteById(EntityKey id)
        {
            GetCurrentContext().CreateDeleteXmlCommand().Execute(id);
        }

        public string GetParentId(EntityKey entityKey) => repository.GetParentId(entityKey);

        private IUndoLogContext GetCurrentContext()
        {
            return undoLogContext ?? undoStack.CreateContext();
        }
    }
}
