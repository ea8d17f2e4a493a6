/*
 * Adds file storage to entity persistence: it inserts or updates content from a stream at a URL,
 * inserts a file entity that is already built, and reads content back as a stream.
 */
using System.IO;
using Selsatia.BaseSystem.Data.File;
using Selsatia.BaseSystem.Url;

namespace Selsatia.Service.Configuration.Service.Data
{
    public interface IFilePersistence : IEntityPersistence
    {
        IFileEntity Insert(RestUri url, Stream content);

        IFileEntity Update(RestUri url, Stream content);

        void Insert(IFileEntity fileEntity);

        Stream GetContent(RestUri url);
    }
}
