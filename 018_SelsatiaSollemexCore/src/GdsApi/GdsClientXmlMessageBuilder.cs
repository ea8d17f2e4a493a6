/*
 * Builds a flat XML message through chained calls: one root element, named "request" unless
 * WithMessageType changes it, with one child per WithElement pair. Build empties the pairs but
 * keeps the message type for the next message.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Core.GdsApi
{
    public class GdsClientXmlMessageBuilder
    {
        public GdsClientXmlMessageBuilder WithMessageType(string messageType)
        {
            this.messageType = messageType;

            return this;
        }

        public GdsClientXmlMessageBuilder WithElement(string key, object value)
        {
            // Dictionary.Add throws on a repeated key, so each child name can be added only once
            // per message.
            elements.Add(key, value);

            return this;
        }

        public XDocument Build()
        {
            var xml = new XDocument();
            var root = new XElement(messageType);

            foreach (var keyValue in elements)
            {
                root.Add(new XElement(keyValue.Key, keyValue.Value));
            }

            xml.Add(root);
            // Clearing lets the builder start the next message fresh, so calling Build twice gives
            // an empty root the second time.
            elements.Clear();

            return xml;
        }

        private string messageType = "request";
        private Dictionary<string, object> elements = new Dictionary<string, object>();
    }
}
