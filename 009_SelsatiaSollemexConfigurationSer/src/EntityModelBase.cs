/*
 * Extends the id-and-Uri service model with author, creation time, last-modification time and
 * entity name, all plain properties that raise no change notification when set.
 */
using System;

namespace Selsatia.Sollemex.ConfigurationServiceClient.Contracts
{
    public class EntityModelBase : ModelBase, IEntityModel
    {
        /// <summary>
        /// Leaves all four metadata properties at their defaults.
        /// </summary>
        public EntityModelBase(IIdObject idObject)
            : base(idObject)
        {
        }

        public EntityModelBase(string id, Uri uri, string author, DateTime created, DateTime lastModified)
            : base(id, uri)
        {
            Author = author;
            Created = created;
            LastModified = lastModified;
        }

        public string Author { get; set; }

        public DateTime Created { get; set; }

        public DateTime LastModified { get; set; }

        public string EntityName { get; set; }
    }
}
