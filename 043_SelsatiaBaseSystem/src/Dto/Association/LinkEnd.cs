using System;
using Selsatia.BaseSystem.Url;

namespace Selsatia.BaseSystem.Dto.Association
{
    /// <summary>
    /// Represents an end of a link.
    /// </summary>
    public class LinkEnd
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkEnd"/> class.
        /// </summary>
        /// <param name="href">The href to the end.</param>
        /// <param name="uid">The uid of the entity.</param>
        /// <exception cref="System.ArgumentNullException">href</exception>
        public LinkEnd(RestUri href, string uid, string category, string sortIndex)
        {
            // Only href is required. Uid, category and sortIndex are stored as given and may be
            // null or empty.
            if (href == null)
            {
                throw new ArgumentNullException("href");
            }

            Href = href;
            Uid = uid;
            Category = category;
            SortIndex = sortIndex;
        }

        /// <summary>
        /// Gets the uid of the entity.
        /// </summary>
        /// <value>
        /// The uid.
        /// </value>
        public string Uid { get; private set; }

        /// <summary>
        /// Gets the href.
        /// </summary>
        /// <value>
        /// The href.
        /// </value>
        public RestUri Href { get; private set; }

        public string Category { get; private set; }

        /// <summary>
        /// Kept as text. Any ordering by it compares strings, not numbers.
        /// </summary>
        public string SortIndex { get; private set; }
    }
}
