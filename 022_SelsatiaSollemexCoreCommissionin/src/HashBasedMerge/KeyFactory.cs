using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;

namespace Selsatia.Sollemex.Core.Commissioning.HashBasedMerge
{
    /// <summary>
    /// Keyfactory that is based on a fileName.
    /// </summary>
    public class KeyFactory : IKeyFactory
    {
        /// <summary>
        /// Creates an key based on the filename.
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static IKey Create(string filePath) => new Key(filePath);

        /// <summary>
        /// Entity keys use the ".xml" extension and association keys use ".assoc". The extension
        /// decides how Key compares the two.
        /// </summary>
        public static IKey CreateEntityKey(IIdObject idObject) => new Key($"{idObject.UriString}.xml");

        public static IKey CreateAssocKey(IIdObject idObject) => new Key($"{idObject.UriString}.assoc");

        public IKey CreateFromEntityId(IIdObject idObject) => new Key($"{idObject.UriString}.xml");

        public IKey CreateFromAssocId(IIdObject idObject) => new Key($"{idObject.UriString}.assoc");

        IKey IKeyFactory.Create(string filePath)
            => Create(filePath);

        IKey IKeyFactory.Create(IIdObject id)
            => CreateFromEntityId(id);
    }
}
