/*
 * Creates reconstruction repositories over one database connection. Build pairs a
 * ReconstructionRepository with a command creator bound to that connection and with the given key
 * factory. It wraps the result in an UndoReconstructionRepository only after WithUndoStack has
 * supplied an undo log context. Each Build call returns a new repository.
 */
using Selsatia.BaseSystem.Data.Reconstruction;
using Selsatia.Service.Configuration.Data.Key;
using Selsatia.Service.Configuration.Data.Reconstruction;
using Selsatia.Service.Configuration.Data.Undo;
using System;
using System.Data;

namespace Selsatia.Service.Configuration.Data.Builder
{
    public class ReconstructionRepositoryBuilder
    {
        private readonly IDbConnection connection;

        /// <summary>
        /// Stays null until WithUndoStack is called; because that method rejects null, the context
        /// can later be replaced but never cleared.
        /// </summary>
        private IUndoLogContext undoContext;

        private IEntityKeyFactory entityKeyFactory;

        public ReconstructionRepositoryBuilder(IDbConnection connection, IEntityKeyFactory entityKeyFactory)
        {
            if (connection == null)
            {
                throw new ArgumentNullException(nameof(connection));
            }

            this.connection = connection;
            this.entityKeyFactory = entityKeyFactory;
        }

        public IReconstructionRepository Build()
        {
            IReconstructionRepository repository = new ReconstructionRepository(new ReconstructionRepositoryCommandCreator(connection), entityKeyFactory);

            if (undoContext != null)
            {
                return new UndoReconstructionRepository(repository, undoContext);
            }

            return repository;
        }

        public ReconstructionRepositoryBuilder WithUndoStack(IUndoLogContext currentUndoContext)
        {
            if (currentUndoContext == null)
            {
                throw new ArgumentNullException(nameof(currentUndoContext));
            }

            undoContext = currentUndoContext;
            return this;
        }
    }
}
