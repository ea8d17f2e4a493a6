/*
 * Maps a message format change request to a SetMessageFormat command with a single format element,
 * and back again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    public class GdsRequestToSetMessageFormatSerializerV1 : GdsRequestSerializerBaseV1
    {
        private struct XmlTag
        {
            public const string Format = "format";
        }

        /// <summary>
        /// These are the spellings used in the XML. JSON and XML are upper case while the enum
        /// names are not, and Parse handles this with a case-insensitive match.
        /// </summary>
        private struct XmlValue
        {
            public const string FormatDefault = "Default";
            public const string FormatJson = "JSON";
            public const string FormatXml = "XML";
        }

        private static readonly IList<GdsApiMessageFormat> MessageFormats = Enum.GetValues(typeof(GdsApiMessageFormat))
            .Cast<GdsApiMessageFormat>()
            .ToList();
        private static readonly Type SerializableType = typeof(GdsRequestToSetMessageFormat);

        protected override Type CanSerializeType => SerializableType;
        protected override string Command => "SetMessageFormat";

        public override XDocument Serialize(IGdsRequest request)
        {
            var gdsRequest = request as IGdsRequestToSetMessageFormat;

            var root = CreateCommand(Command);
            // Default and Json map to their own values. Every other format, and a request of
            // another type, is sent as XML.
            switch (gdsRequest?.ResponseFormat)
            {
                case GdsApiMessageFormat.Default:
                    AddElement(root, XmlTag.Format, XmlValue.FormatDefault);
                    break;
                case GdsApiMessageFormat.Json:
                    AddElement(root, XmlTag.Format, XmlValue.FormatJson);
                    break;
                default:
                    AddElement(root, XmlTag.Format, XmlValue.FormatXml);
                    break;
            }
            return CreateDocument(root, request.RequestId);
        }

        /// <summary>
        /// The element text is compared with the enum names ignoring case, so JSON matches Json and
        /// XML matches Xml. Single throws InvalidOperationException when the element is missing or
        /// matches no name.
        /// </summary>
        public override IGdsRequest Parse(XElement request)
        {
            return new GdsRequestToSetMessageFormat(
                MessageFormats.Single(enm => enm.ToString().Equals(request.XPathSelectElement($"./{XmlTag.Format}")?.Value, StringComparison.InvariantCultureIgnoreCase)),
                GetRequestId(request)
            );
        }
    }
}
