/*
 * An entry whose payload is a stream, kept exactly as passed in; its position, disposal and
 * ownership stay with whoever built the entry.
 */
using System.IO;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Batch;

namespace Selsatia.Service.Configuration.EntityContainer
{
    public class StreamEntry : Entry, IStreamEntry
    {
        #region constructors and destructors

        public StreamEntry(RestUri url, Stream content, IBatchInfo batchInfo = null)
            : base(url, batchInfo)
        {
            Content = content;
        }

        #endregion

        #region properties

        public Stream Content { get; private set; }

        #endregion
    }
}
