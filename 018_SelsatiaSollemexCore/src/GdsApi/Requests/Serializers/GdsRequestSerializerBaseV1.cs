/*
 * Shared base for V1 request serializers that turn request objects into XML command documents and
 * back. A subclass supplies the request type it handles and its command name, and CanSerialize and
 * CanParse use these to pick the right serializer. Serialize implementations start with
 * CreateCommand, append fields with AddElement or AddElements, and finish with CreateDocument.
 * Parse implementations read child elements by XPath and take the request id from GetRequestId.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.FeatureToggles;

namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    public abstract class GdsRequestSerializerBaseV1 : IGdsRequestSerializer
    {
        private struct XmlTag
        {
            public const string Request = "request";
            public const string Command = "command";
            public const string RequestId = "requestId";
            public const string Pretty = "pretty";
        }

        protected abstract Type CanSerializeType { get; }
        protected abstract string Command { get; }

        public abstract XDocument Serialize(IGdsRequest request);
        public abstract IGdsRequest Parse(XElement request);

        /// <summary>
        /// The runtime type must match exactly, so a subclass of the handled request type is not
        /// accepted.
        /// </summary>
        public bool CanSerialize(IGdsRequest request)
        {
            return CanSerializeType == request.GetType();
        }

        /// <summary>
        /// The command element text is compared ordinally and case-sensitively with this
        /// serializer's command name.
        /// </summary>
        public bool CanParse(XElement request)
        {
            return request.XPathSelectElement("./command").Value == Command;
        }

        protected XElement CreateCommand(string commandName)
        {
            return new XElement(XmlTag.Request, new XElement(XmlTag.Command, commandName));
        }

        /// <summary>
        /// A null value or a blank name adds nothing, while an empty string still adds an empty
        /// element.
        /// </summary>
        protected void AddElement(XElement root, string name, string value)
        {
            if (String.IsNullOrWhiteSpace(name) || value == null)
                return;
            root.Add(new XElement(name, value));
        }

        /// <summary>
        /// Only IDictionary&lt;string, object&gt; values are expanded, and each entry becomes a
        /// child element through recursion. Strings are written as they are, and anything else goes
        /// through ToString.
        /// </summary>
        protected void AddElements(XElement root, string name, object value)
        {
            if (value == null)
                return;
            if (value is IDictionary<string, object>)
            {
                var currentElement = new XElement(name);
                ((IDictionary<string, object>) value).ForEach(kvp => AddElements(currentElement, kvp.Key, kvp.Value));

                root.Add(currentElement);
            }
            else
            if (value is string)
            {
                root.Add(new XElement(name, (string) value));
            }
            else
            {
                root.Add(new XElement(name, value.ToString()));
            }
        }

        /// <summary>
        /// The request id and pretty flag are appended after whatever the caller added, so this
        /// call must come last. XmlConvert writes the flag as lowercase true.
        /// </summary>
        protected XDocument CreateDocument(XElement root, string requestId)
        {
            AddElement(root, XmlTag.RequestId, requestId);
            if (FeatureToggle.Instance["GdsApiPrettyCommunication"])
            {
                AddElement(root, XmlTag.Pretty, XmlConvert.ToString(true));
            }
            return new XDocument(root);
        }

        protected string GetRequestId(XElement request)
        {
            return request.XPathSelectElement("./" + XmlTag.RequestId)?.Value;
        }
    }
}
