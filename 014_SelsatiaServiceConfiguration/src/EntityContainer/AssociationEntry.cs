/*
 * An archive entry that carries a parsed association link, stored as given and null included, next
 * to the url and optional batch it inherits from Entry.
 */
using Selsatia.BaseSystem.Dto.Association;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.EntityContainer.Batch;

namespace Selsatia.Service.Configuration.EntityContainer
{
    public class AssociationEntry : Entry, IAssociationEntry
    {
        #region fields

        private readonly ILink link;

        #endregion

        #region constructors and destructors

        public AssociationEntry(RestUri url, ILink link, IBatchInfo batchInfo = null) : base(url, batchInfo)
        {
            this.link = link;
        }

        #endregion

        #region properties

        public ILink Association
        {
            get { return link; }
        }

        #endregion
    }
}
