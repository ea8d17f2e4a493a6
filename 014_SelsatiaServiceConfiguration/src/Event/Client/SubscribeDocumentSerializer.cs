/*
 * Builds a subscription XML document from the subscribe template with its EventTrigger elements
 * removed. Callers then add triggers and a start timestamp to that one document, which the
 * instance holds.
 */
using System;
using Selsatia.Service.Configuration.Resources;
using System.Xml.Linq;
using Selsatia.BaseSystem.ExtensionMethods;
using System.Collections.Generic;
using System.Xml;

namespace Selsatia.Service.Configuration.Event.Client
{
    public class SubscribeDocumentSerializer
    {
        private SubscribeDocumentSerializer(XDocument document)
        {
            if (document == null)
            {
                throw new ArgumentNullException("document");
            }

            this.Document = document;
        }

        public XDocument Document { get; private set; }

        /// <summary>
        /// Each call parses its own copy of the template, so separate serializers never share a
        /// document.
        /// </summary>
        public static SubscribeDocumentSerializer Create()
        {
            ITemplateProvider tp = new XmlTemplateProvider();
            
            XDocument reset = XDocument.Parse(tp.Get("subscribe"));
            reset.Root.Elements(Definitions.ConfigurationXmlNamespace + "EventTrigger").Remove();
            return new SubscribeDocumentSerializer(reset);
        }

        /// <summary>
        /// Triggers are added in call order, and recursive is written as true or false. The method
        /// returns the document rather than the serializer.
        /// </summary>
        public XDocument AddEventTrigger(string uri, bool recursive)
        {
            XElement elem = new XElement(Definitions.ConfigurationXmlNamespace + "EventTrigger");
            elem.SetAttributeValue("uri", uri);
            elem.SetAttributeValue("recursive", recursive);
            this.Document.Root.Add(elem);
            return this.Document;
        }

        public SubscribeDocumentSerializer WithStartTimeStamp(DateTime value)
        {
            // XmlConvert in Utc mode converts a local or unspecified time to UTC before formatting
            // it.
            this.Document.Root.SetAttributeValue(
                "starttimestamp", XmlConvert.ToString(value, XmlDateTimeSerializationMode.Utc));

            return this;
        }
    }
}
