using System;
using System.ServiceModel.Syndication;

namespace Selsatia.Service.Configuration.Syndication
{
    /// <summary>
    /// This is a cheesy hack to let us use XElements as the terminal nodes in syndication content.
    /// 
    /// The root cause is the opinionated nature of System.ServiceModel.Syndication. It works great for Atom feeds, 
    /// where the Content property has to be text or HTML - but not so great for anything else.
    /// </summary>
    public class StringSyndicationContent : TextSyndicationContent
    {
        private readonly string rootElement;
        private readonly string type;

        /// <summary>
        /// The base class receives rootElement as plain text, and Type reports contentType instead
        /// of the base text kind.
        /// </summary>
        public StringSyndicationContent(string rootElement, string contentType = "application/xml")
            : base(rootElement, TextSyndicationContentKind.Plaintext)
        {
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
        /// This copy constructor leaves type null, so Type returns null for instances built this
        /// way.
        /// </summary>
        public StringSyndicationContent(TextSyndicationContent source)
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

        /// <summary>
        /// Returns the same instance instead of a copy, so clones share state with the original.
        /// </summary>
        public override SyndicationContent Clone()
        {
            return this;
        }
    }
}
