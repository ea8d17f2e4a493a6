/*
 * Domain entity holding its XML content as a string.
 */
using System;

namespace Selsatia.BaseSystem.Data.Document
{
    public class XmlEntity : DomainEntity
    {
        public XmlEntity(EntityKey id, string content, DateTime created, DateTime lastModified, Uri url, string collectionUid = null, EntityKey parentId = null)
            : base(id, created, lastModified, url, collectionUid, parentId)
        {
            // Both content and url must be non-null; url is assigned again after the base
            // constructor has received it.
            if (content == null) throw new ArgumentNullException("content");
            if (url == null) throw new ArgumentNullException("url");

            Content = content;
            Url = url;
        }

        public string Content { get; set; }
    }
}
