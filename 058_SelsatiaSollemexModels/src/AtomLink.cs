namespace Selsatia.Sollemex.Models
{
    using System;

    using Selsatia.Sollemex.Universal.Types;

    /// <summary>
    /// Class for atom link
    /// </summary>
    public class AtomLink
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AtomLink"/> class.
        /// </summary>
        /// <param name="qualifiedName">Name of the qualified.</param>
        /// <param name="entityType">Type of the entity.</param>
        /// <param name="href">The href.</param>
        public AtomLink(QualifiedName qualifiedName, EntityType entityType, Uri href)
        {
            // Only Id can change after construction; the other values are fixed.
            this.qualifiedName = qualifiedName;
            this.entityType = entityType;
            this.href = href;
        }

        #region public properties

        /// <summary>
        /// Gets the href
        /// </summary>
        public Uri Href
        {
            get
            {
                return this.href;
            }
        }

        /// <summary>
        /// Gets the type of the entity
        /// </summary>
        public EntityType EntityType
        {
            get
            {
                return this.entityType;
            }
        }

        /// <summary>
        /// Gets the qualified name
        /// </summary>
        public QualifiedName QualifiedName
        {
            get
            {
                return this.qualifiedName;
            }
        }

        /// <summary>
        /// Gets the id
        /// </summary>
        public string Id { get; set; }
        #endregion

        #region fields
        private readonly QualifiedName qualifiedName;

        private readonly EntityType entityType;

        private readonly Uri href;
        #endregion
    }
}
