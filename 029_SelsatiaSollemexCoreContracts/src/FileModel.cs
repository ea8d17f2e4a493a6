/*
 * Model that carries a file's raw content as a byte array, alongside the identity handled by
 * ModelBase.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts
{
    public class FileModel : ModelBase, IFileModel
    {
        public FileModel(IIdObject idObject) : base(idObject)
        {
        }

        public byte[] Data { get; set; }
    }
}
