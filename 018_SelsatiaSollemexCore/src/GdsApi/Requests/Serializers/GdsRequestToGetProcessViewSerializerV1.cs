/*
 * Converts process view requests to and from a "GetProcessView" XML command with optional all,
 * cached and ui flag children. Each flag is written only when it has a value, and it is read back
 * as null when absent or blank.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    /// <summary>
    /// Provides methods to serialize instances of <see cref="IGdsRequestToGetProcessView"/>.
    /// </summary>
    public class GdsRequestToGetProcessViewSerializerV1 : GdsRequestSerializerBaseV1
    {
        /// <summary>
        /// Provides names of XML tags of GDS API messages to form the messages.
        /// </summary>
        private struct XmlTag
        {
            public const string All = @"all";
            public const string Cached = @"cached";
            public const string Ui = @"ui";
        }

        /// <summary>
        /// Defines the type, that uniquely identifies the serialized message.
        /// </summary>
        private static readonly Type SerializableType = typeof(GdsRequestToGetProcessView);

        /// <inheritdoc />
        protected override Type CanSerializeType => SerializableType;

        /// <inheritdoc />
        protected override string Command => "GetProcessView";

        /// <inheritdoc />
        public override XDocument Serialize(IGdsRequest request)
        {
            var command = CreateCommand(Command);
            // This is a hard cast, so passing any other request type throws InvalidCastException
            // before anything is built.
            var typedRequest = (GdsRequestToGetProcessView)request;
            if (typedRequest.All != null)
                AddElement(command, XmlTag.All, XmlConvert.ToString(typedRequest.All.Value));
            // Cached defaults to true in the request constructor. A request built with all
            // defaults therefore serializes to a command holding only <cached>true</cached>.
            if (typedRequest.Cached != null)
                AddElement(command, XmlTag.Cached, XmlConvert.ToString(typedRequest.Cached.Value));

            if (typedRequest.Ui != null)
                AddElement(command, XmlTag.Ui, XmlConvert.ToString(typedRequest.Ui.Value));

            return CreateDocument(command, request.RequestId);
        }

        /// <inheritdoc />
        public override IGdsRequest Parse(XElement request)
        {
            // Element returns the first direct child with that name. Missing or whitespace-only
            // text becomes null rather than the constructor defaults.
            var all = request.Element(XmlTag.All)?.Value;
            var cached = request.Element(XmlTag.Cached)?.Value;
            var ui = request.Element(XmlTag.Ui)?.Value;
            // Null is passed explicitly, so a message without a cached element parses to Cached
            // null, not true. Text that XmlConvert.ToBoolean rejects throws a FormatException.
            return new GdsRequestToGetProcessView(
                !string.IsNullOrWhiteSpace(all) ? XmlConvert.ToBoolean(all) : (bool?) null,
                !string.IsNullOrWhiteSpace(cached) ? XmlConvert.ToBoolean(cached) : (bool?) null,
                !string.IsNullOrWhiteSpace(ui) ? XmlConvert.ToBoolean(ui) : (bool?) null, GetRequestId(request));
        }
    }
}
