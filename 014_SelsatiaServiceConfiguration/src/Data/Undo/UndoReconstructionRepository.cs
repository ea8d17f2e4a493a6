/*
 * Wraps a reconstruction repository and logs inserts into the one undo log context given at
 * construction. Links are logged as association inserts keyed by an EntityKeyString built from the
 * link's Uid. XML entities are logged as document inserts keyed by their Id. File entities are
 * stored without any undo command.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.Reconstruction;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Dto.Page;

namespace Selsatia.Service.Configuration.Data.Undo
{
    public class UndoReconstructionRepository : IReconstructionRepository
    {
        private readonly IReconstructionRepository reconstructionRepository;
        private readonly IUndoLogContext context;

        public UndoReconstructionRepository(IReconstructionRepository reconstructionRepository, IUndoLogContext context)
        {
            this.reconstructionRepository = reconstructionRepository;
            this.context = context;
        }

        public void Insert(ILink link)
        {
            reconstructionRepository.Insert(link);
            // The command runs only after the wrapped insert returns, so an exception there leaves
            // no command run.
            context.CreateInsertAssociationCommand().Execute(new EntityKeyString(link.Uid));
        }

        public void Insert(XmlEntity entity)
        {
            reconstructionRepository.Insert(entity);
            context.CreateInsertXmlCommand().Execute(entity.Id);
        }

        public void Insert(IFileEntity entity)
        {
            reconstructionRepository.Insert(entity);
        }
    }
}
