/*
 * Atom content that refers to its media through a src attribute instead of holding the data
 * inline. The constructor requires a non-empty content type and source, and WriteContentsTo writes
 * only the src attribute, with no child content. The Type override supplies the content type that
 * the base class writes as the type attribute.
 */
using System;
using System.ServiceModel.Syndication;
using System.Xml;

namespace Selsatia.Service.Configuration.Syndication
{
    public class MediaSrcSyndicationContent : SyndicationContent
    {
        private readonly string contentType;
        private readonly string src;

        public MediaSrcSyndicationContent(string contentType, string src)
        {
            if (string.IsNullOrEmpty(contentType))
            {
                throw new ArgumentException(contentType);
            }

            if (string.IsNullOrEmpty(src))
            {
                throw new ArgumentException(src);
            }

            this.contentType = contentType;
            this.src = src;
        }

        public override string Type
        {
            get
            {
                return contentType;
            }
        }

        public override SyndicationContent Clone()
        {
            throw new System.NotImplementedException();
        }

        protected override void WriteContentsTo(XmlWriter writer)
        {
            writer.WriteAttributeString("src", src);
        }
    }
}
