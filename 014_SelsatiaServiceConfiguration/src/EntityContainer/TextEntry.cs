/*
 * An entry whose payload is a whole string, such as the text read from an xml archive entry; it is
 * stored as given and may be null.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Batch;

namespace Selsatia.Service.Configuration.EntityContainer
{
    public class TextEntry : Entry, ITextEntry
    {
        #region constructors and destructors

        public TextEntry(RestUri url, string content, IBatchInfo batchInfo = null) : base(url, batchInfo)
        {
            Content = content;
        }

        #endregion

        #region properties

        public string Content { get; private set; }

        #endregion
    }
}
