/*
 * Declares creating entity container entries: plain ones with batch info, document entries from
 * text, file entries from a stream or Base64 text, and association entries from text.
 */
using System.IO;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Batch;

namespace Selsatia.Service.Configuration.EntityContainer
{
    public interface IEntryFactory
    {
        IEntry CreateEntry(RestUri url, IBatchInfo batchInfo);

        ITextEntry CreateDocumentEntry(string content, RestUri url);

        /// <summary>
        /// Document and association overloads come with and without batch info.
        /// </summary>
        ITextEntry CreateDocumentEntry(string content, RestUri url, IBatchInfo batchInfo);

        IStreamEntry CreateFileEntryFromBase64(string content, RestUri uri, IBatchInfo batchInfo);

        IStreamEntry CreateFileEntry(Stream input, RestUri url);

        IAssociationEntry CreateAssociationEntry(string content, RestUri url);

        IAssociationEntry CreateAssociationEntry(string content, RestUri url, IBatchInfo batchInfo);
    }
}
