/*
 * Syndication content whose body is the XML subtree under an XPathNavigator, tagged with a given
 * content type. The main constructor requires a navigator and a content type. WriteContentsTo
 * copies the navigator's current node and its descendants into the writer. The copy constructor
 * clones the navigator from another instance of this class.
 */
using System;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.XPath;

namespace Selsatia.Service.Configuration.Syndication
{
    public class XPathNavigatorSyndicationContent : SyndicationContent
    {
        private readonly XPathNavigator rootNavigator;
        private readonly string type;

        public XPathNavigatorSyndicationContent(XPathNavigator rootNavigator, string contentType)
        {
            if (rootNavigator == null)
            {
                throw new ArgumentNullException("rootNavigator");
            }
            if (contentType == null)
            {
                throw new ArgumentNullException("contentType");
            }

            this.rootNavigator = rootNavigator;
            this.type = contentType;
        }

        /// <summary>
        /// This constructor copies the base-class state, and the navigator and type when the source
        /// is an <see cref="XPathNavigatorSyndicationContent"/>.
        /// </summary>
        public XPathNavigatorSyndicationContent(SyndicationContent source)
            : base(source)
        {
            var other = source as XPathNavigatorSyndicationContent;
            if (other != null)
            {
                // Cloning gives the copy its own cursor, so moving one navigator does not change
                // the position the other one writes from.
                this.rootNavigator = other.rootNavigator.Clone();
                this.type = other.type;
            }
        }

        public override string Type
        {
            get
            {
                return type;
            }
        }

        public override SyndicationContent Clone()
        {
            return this;
        }

        protected override void WriteContentsTo(XmlWriter writer)
        {
            // WriteSubtree starts at the navigator's current position; if that is the root node,
            // the whole document is written.
            rootNavigator.WriteSubtree(writer);
        }
    }
}
