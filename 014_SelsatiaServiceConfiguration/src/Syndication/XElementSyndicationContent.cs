using System;
using System.ServiceModel.Syndication;
using System.Xml;
using System.Xml.Linq;

namespace Selsatia.Service.Configuration.Syndication
{
    /// <summary>
    /// Allows the creation of arbitrary XML based content in an Atom entry <see cref="SyndicationItem.Content"/>.
    /// </summary>
    public class XElementSyndicationContent : SyndicationContent
    {
        private readonly XElement rootElement;
        private readonly string type;

        #region Constructors

        public XElementSyndicationContent(XElement rootElement, string contentType = "application/xml")
        {
            // The content type defaults to "application/xml". Null is rejected, but an empty
            // string is accepted.
            if (rootElement == null)
            {
                throw new ArgumentNullException("rootElement");
            }

            if (contentType == null)
            {
                throw new ArgumentNullException("contentType");
            }

            this.rootElement = rootElement;
            this.type = contentType;
        }

        /// <summary>
        /// This constructor copies the base-class state, and the element and type when the source
        /// is an <see cref="XElementSyndicationContent"/>.
        /// </summary>
        public XElementSyndicationContent(SyndicationContent source)
            : base(source)
        {
            var other = source as XElementSyndicationContent;
            if (other != null)
            {
                this.rootElement = new XElement(other.rootElement);
                this.type = other.type;
            }
        }

        #endregion

        public override string Type
        {
            get { return this.type; }
        }

        /// <summary>
        /// Clone returns this same instance, so any clone shares the underlying XElement with the
        /// original.
        /// </summary>
        public override SyndicationContent Clone()
        {
            return this;
        }

        protected override void WriteContentsTo(XmlWriter writer)
        {
            this.rootElement.WriteTo(writer);
        }
    }
}
