/*
 * Contract for inserting links, XML entities and file entities, with one overload for each kind.
 */
using Selsatia.BaseSystem.Data.Association;
using Selsatia.BaseSystem.Data.Document;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Dto.Association;

namespace Selsatia.BaseSystem.Data.Reconstruction
{
    public interface IReconstructionRepository
    {
        void Insert(ILink link);
        void Insert(XmlEntity entity);
        void Insert(IFileEntity file);
    }
}
