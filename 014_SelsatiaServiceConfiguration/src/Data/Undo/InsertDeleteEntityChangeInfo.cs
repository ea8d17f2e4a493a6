/*
 * Immutable record of an entity insert or delete for undo, adding the entity's key, URL and ETag
 * to the action and category kept by ChangeInfo.
 */
using Selsatia.BaseSystem.Data;
using Selsatia.BaseSystem.Url;
using Selsatia.Service.Configuration.DataModel;

namespace Selsatia.Service.Configuration.Data.Undo
{
    public class InsertDeleteEntityChangeInfo : ChangeInfo
    {
        /// <summary>
        /// Internal, so instances are created only within this assembly; all three properties are
        /// set once here.
        /// </summary>
        internal InsertDeleteEntityChangeInfo(EntityKey entityId, Action changeAction, EntityCategory entityCategory, RestUri entityUrl, string etag)
            : base(changeAction, entityCategory)
        {
            Id = entityId;
            Url = entityUrl;
            Etag = etag;
        }

        public EntityKey Id { get; private set; }

        public RestUri Url { get; private set; }

        public string Etag { get; private set; }
    }
}
