using System;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.XPath;

namespace Selsatia.Service.Configuration.Syndication
{
    /// <summary>
    /// Writes the navigator's subtree as the element content, so any XML can be embedded, not just
    /// text.
    /// </summary>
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
        /// This copy constructor leaves the navigator and type null, so writing such an instance
        /// throws NullReferenceException.
        /// </summary>
        public XPathNavigatorSyndicationContent(SyndicationContent source)
            : base(source)
        {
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
            // Returns the same instance; clones share the navigator with the original.
            return this;
        }

        protected override void WriteContentsTo(XmlWriter writer)
        {
            rootNavigator.WriteSubtree(writer);
        }
    }
}
