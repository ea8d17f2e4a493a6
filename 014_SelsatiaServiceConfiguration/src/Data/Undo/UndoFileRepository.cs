/*
 * Wraps a file repository so that every write is also logged for undo through an undo log context,
 * while reads, enumeration and counts pass through unchanged. The context is either fixed at
 * construction or obtained from the undo stack on each write. The order differs per operation:
 * inserts store first and then log the new id, while updates and imports log the id before the
 * stored file changes.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.ExtensionMethods;
using System.Collections.Generic;
using System.IO;

namespace Selsatia.Service.Configuration.Data.Undo
{
    public class UndoFileRepository : IFileRepository
    {
        private readonly IUndoLogContext undoLogContext;
        private readonly IFileRepository fileRepository;
        private readonly IUndoStack undoStack;

        public UndoFileRepository(IFileRepository fileRepository, IUndoStack undoStack)
        {
            this.fileRepository = fileRepository;
            this.undoStack = undoStack;
        }

        public UndoFileRepository(IFileRepository fileRepository, IUndoLogContext undoLogContext)
        {
            this.fileRepository = fileRepository;
            this.undoLogContext = undoLogContext;
        }

        public IEnumerator<IFileEntity> GetEnumerator()
        {
            return fileRepository.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IFileEntity Import(IFileEntity entity)
        {
            // Logged as an update, the same way as Update, with the command run before the wrapped
            // import.
            GetCurrentContext().CreateUpdateFileCommand().Execute(entity.Id);
            return fileRepository.Import(entity);
        }

        public void Dispose()
        {
        }

        public bool Exists(EntityKey id)
        {
            return fileRepository.Exists(id);
        }

        public IFileEntity GetById(EntityKey id)
        {
            return fileRepository.GetById(id);
        }

        public Stream GetContent(EntityKey id)
        {
            return fileRepository.GetContent(id);
        }

        public int EntityCount()
        {
            return fileRepository.EntityCount();
        }

        /// <summary>
        /// Takes the ids from the wrapped repository and passes each one to DeleteById, so every
        /// file gets its own delete-file command; when there are no ids, no command runs.
        /// </summary>
        public void Delete()
        {
            fileRepository.GetEntityIds().Foreach(DeleteById);
        }

        public IEnumerable<EntityKey> GetEntityIds()
        {
            return fileRepository.GetEntityIds();
        }

        public void Create(bool overwriteExisting)
        {
        }

        public void Insert(IFileEntity entity)
        {
            fileRepository.Insert(entity);
            GetCurrentContext().CreateInsertFileCommand().Execute(entity.Id);
        }

        /// <summary>
        /// Only the delete-file command is run with the id; the wrapped repository's delete is not
        /// called here.
        /// </summary>
        public void DeleteById(EntityKey id)
        {
            GetCurrentContext().CreateDeleteFileCommand().Execute(id);
        }

        public void Update(IFileEntity entity)
        {
            // The command runs while the wrapped repository still holds the previous version of
            // the file, before Update replaces it.
            GetCurrentContext().CreateUpdateFileCommand().Execute(entity.Id);
            fileRepository.Update(entity);
        }

        private IUndoLogContext GetCurrentContext()
        {
            return undoLogContext ?? undoStack.CreateContext();
        }
    }
}
