/*
 * Domain entity whose content is a stream, stored as given without being read.
 */
using System;
using System.IO;

namespace Selsatia.BaseSystem.Data.File
{
    public class FileEntity : DomainEntity, IFileEntity
    {
        /// <summary>
        /// This constructor stamps Created with the current UTC time and leaves the collection uid
        /// and parent id null.
        /// </summary>
        public FileEntity(EntityKey id, Uri url, DateTime lastModified, Stream content)
            : base(id, DateTime.UtcNow, lastModified, url, null, null)
        {
            Content = content;
        }

        public FileEntity(EntityKey id, DateTime created, DateTime lastModified, Uri url, string collectionUid,
            EntityKey parentId, Stream content)
            : base(id, created, lastModified, url, collectionUid, parentId)
        {
            Content = content;
        }

        public Stream Content { get; set; }
    }
}
