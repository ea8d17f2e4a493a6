using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.BaseSystem.Url;

namespace Selsatia.BaseSystem.Dto.Association
{
    /// <summary>
    /// A link which exists in a store.
    /// </summary>
    public class Link : ILink
    {
        /// <summary>
        /// Holds one or two ends when set by a constructor that takes ends.
        /// </summary>
        private readonly IList<LinkEnd> ends;

        /// <summary>
        /// Initializes a new instance of the <see cref="Link"/> with no initial hrefs.
        /// </summary>
        /// <param name="removable">if set to <c>true</c> the link is removable.</param>
        /// <exception cref="System.ArgumentNullException">
        /// They must be not null
        /// or
        /// associationUid
        /// </exception>
        public Link(RestUri selfUrl, string uid, string associationUid, bool removable = true)
        {
            // This constructor leaves ends unassigned, so Ends returns null unless a chained
            // constructor assigns it afterwards. Uid and associationUid are checked only for null,
            // so empty strings are accepted.
            if (selfUrl == null)
            {
                throw new ArgumentNullException("selfUrl");
            }
            if (uid == null)
            {
                throw new ArgumentNullException("uid");
            }
            if (associationUid == null)
            {
                throw new ArgumentNullException("associationUid");
            }

            SelfUrl = selfUrl;
            Uid = uid;
            AssociationUid = associationUid;
            Removable = removable;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Link"/> with a single href.
        /// </summary>
        /// <param name="href">The single href.</param>
        /// <param name="removable">if set to <c>true</c> the link is removable.</param>
        /// <exception cref="System.ArgumentNullException">
        /// href
        /// or
        /// associationUid
        /// </exception>
        public Link(LinkEnd href, RestUri selfUrl, string uid, string associationUid, bool removable = true)
        {
            // The href is checked first, so a null href is reported even when the other arguments
            // are also null.
            if (href == null)
            {
                throw new ArgumentNullException("href");
            }
            if (selfUrl == null)
            {
                throw new ArgumentNullException("selfUrl");
            }
            if (uid == null)
            {
                throw new ArgumentNullException("uid");
            }
            if (associationUid == null)
            {
                throw new ArgumentNullException("associationUid");
            }

            // Exactly one end. The two-href constructor later replaces this list.
            ends = new List<LinkEnd> { href };

            SelfUrl = selfUrl;
            Uid = uid;
            AssociationUid = associationUid;
            Removable = removable;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Link" /> with two hrefs.
        /// </summary>
        /// <param name="hrefA">The href a.</param>
        /// <param name="hrefB">The href b.</param>
        /// <param name="removable">if set to <c>true</c> the link is removable.</param>
        /// <exception cref="System.ArgumentNullException">hrefB</exception>
        public Link(LinkEnd hrefA, LinkEnd hrefB, RestUri selfUrl, string uid, string associationUid, bool removable = true)
            : this(hrefA, selfUrl, uid, associationUid, removable)
        {
            // The single-href constructor has already run, so hrefA, selfUrl, uid and
            // associationUid are checked before hrefB.
            if (hrefB == null)
            {
                throw new ArgumentNullException("hrefB");
            }

            // Replaces the one-element list set by the chained constructor. The end order is
            // hrefA, then hrefB.
            ends = new List<LinkEnd> { hrefA, hrefB };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Link"/> with 1 or 2 hrefs.
        /// </summary>
        /// <param name="ends">The hrefs.</param>
        /// <param name="removable">if set to <c>true</c> the link is removable.</param>
        /// <exception cref="System.ArgumentNullException">hrefs
        /// or
        /// selfUrl
        /// or
        /// uid
        /// or
        /// associationUid</exception>
        /// <exception cref="System.ArgumentException">hrefs has less than one or more than 2 elements.</exception>
        public Link(IEnumerable<LinkEnd> ends, RestUri selfUrl, string uid, string associationUid, bool removable = true)
            : this(selfUrl, uid, associationUid, removable)
        {
            // The chained constructor has already checked selfUrl, uid and associationUid and left
            // ends unset.
            if (ends == null)
            {
                throw new ArgumentNullException("ends");
            }

            // The sequence is read once into a new list, so the count check and the stored ends
            // see the same items. Later changes to the caller's sequence have no effect. Null
            // elements are not rejected.
            var endsList = ends.ToList();
            // Only one or two ends are allowed: zero or three or more throws.
            if (endsList.Count < 1 || endsList.Count > 2)
            {
                throw new ArgumentException("ends has less than one or more than 2 elements.");
            }

            this.ends = endsList;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Link"/> with a single href.
        /// </summary>
        /// <param name="href">The single href.</param>
        /// <exception cref="System.ArgumentNullException">href</exception>
        public Link(LinkEnd href)
        {
            // With this constructor SelfUrl, Uid and AssociationUid stay null, and Removable is
            // false, unlike the other constructors, whose default is true.
            if (href == null)
            {
                throw new ArgumentNullException("href");
            }

            ends = new List<LinkEnd> { href };
        }

        /// <summary>
        /// Gets the link ends of this link.
        /// </summary>
        /// <value>
        /// The ends.
        /// </value>
        public IEnumerable<LinkEnd> Ends
        {
            get
            {
                // Returns the stored list itself, not a copy.
                return ends;
            }
        }

        /// <summary>
        /// Gets the url to this link.
        /// </summary>
        /// <value>
        /// The self url.
        /// </value>
        public RestUri SelfUrl { get; private set; }

        /// <summary>
        /// Gets the uid.
        /// </summary>
        /// <value>
        /// The uid.
        /// </value>
        public string Uid { get; private set; }

        /// <summary>
        /// Gets or sets the association uid.
        /// </summary>
        /// <value>
        /// The association uid.
        /// </value>
        public string AssociationUid { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the link is removable.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the link is removable; otherwise, <c>false</c>.
        /// </value>
        public bool Removable { get; private set; }
    }
}
