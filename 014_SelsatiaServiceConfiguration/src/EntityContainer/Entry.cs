/*
 * The base archive entry: its url is fixed at construction, while its batch, null by default, can
 * be replaced later through the setter.
 */
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Batch;

namespace Selsatia.Service.Configuration.EntityContainer
{
    public class Entry : IEntry
    {
        #region constructors and destructors

        public Entry(RestUri url, IBatchInfo batch = null)
        {
            Url = url;
            Batch = batch;
        }

        #endregion

        #region properties

        public IBatchInfo Batch { get; set; }

        public RestUri Url { get; private set; }

        #endregion
    }
}
