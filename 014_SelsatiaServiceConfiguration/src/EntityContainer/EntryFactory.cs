/*
 * Turns archive content into entry objects: text documents, parsed associations and binary
 * streams, each optionally tied to a batch. Every overload without a batch argument forwards null
 * for it.
 */
using System;
using System.IO;
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Batch;

namespace Selsatia.Service.Configuration.EntityContainer
{
    public class EntryFactory : IEntryFactory
    {
        #region fields

        private readonly IAssociationDocumentParser associationDocumentParser;

        #endregion

        #region constructors and destructors

        public EntryFactory(IAssociationDocumentParser associationDocumentParser)
        {
            this.associationDocumentParser = associationDocumentParser;
        }

        #endregion

        #region implicit and explicit interface implementations

        public IAssociationEntry CreateAssociationEntry(string content, RestUri url)
        {
            return CreateAssociationEntry(content, url, null);
        }

        public ITextEntry CreateDocumentEntry(string content, RestUri url)
        {
            return CreateDocumentEntry(content, url, null);
        }

        public ITextEntry CreateDocumentEntry(string content, RestUri url, IBatchInfo batchInfo)
        {
            return new TextEntry(url, content, batchInfo);
        }

        public IEntry CreateEntry(RestUri url, IBatchInfo batchInfo)
        {
            return new Entry(url, batchInfo);
        }

        /// <summary>
        /// The content is parsed before the entry is built, so a parser exception surfaces here and
        /// no entry is returned.
        /// </summary>
        public IAssociationEntry CreateAssociationEntry(string content, RestUri url, IBatchInfo batchInfo)
        {
            var association = associationDocumentParser.ParseAssociation(content);

            return new AssociationEntry(url, association, batchInfo);
        }

        public IStreamEntry CreateFileEntryFromBase64(string content, RestUri url, IBatchInfo batchInfo)
        {
            // Null content gives an empty stream; any other string must be valid base64, otherwise
            // Convert throws FormatException.
            return new StreamEntry(url, new MemoryStream(content != null ? Convert.FromBase64String(content) : new byte[0]), batchInfo);
        }

        /// <summary>
        /// The stream is stored as passed, so its position and lifetime stay the caller's concern.
        /// </summary>
        public IStreamEntry CreateFileEntry(Stream input, RestUri url)
        {
            return new StreamEntry(url, input);
        }

        public IStreamEntry CreateFileEntry(Stream content, RestUri url, IBatchInfo batchInfo)
        {
            return new StreamEntry(url, content, batchInfo);
        }

        #endregion
    }
}
