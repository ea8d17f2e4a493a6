/*
 * Maps a value write request to a SetValue command carrying an id or urn, the value text, and
 * optional internal and response flags, and reads it back. Serialize writes only what is set, and
 * Parse turns absent elements into null.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    public class GdsRequestToSetValueSerializerV1 : GdsRequestSerializerBaseV1
    {
        private struct XmlTag
        {
            public const string Id = "id";
            public const string Urn = "urn";
            public const string Value = "value";
            public const string Internal = "internal";
            public const string Response = "response";
        }

        private static readonly Type SerializableType = typeof(GdsRequestToSetValue);

        protected override Type CanSerializeType => SerializableType;
        protected override string Command => "SetValue";

        public override XDocument Serialize(IGdsRequest request)
        {
            var gdsRequest = request as IGdsRequestToSetValue;

            var root = CreateCommand(Command);
            // An Id type writes <id>. Urn, and requests of another type, write <urn>.
            if (gdsRequest?.IdentificationType == GdsApiIdentificationType.Id)
            {
                AddElement(root, XmlTag.Id, gdsRequest.IdentifierValue);
            }
            else
            {
                AddElement(root, XmlTag.Urn, gdsRequest?.IdentifierValue);
            }
            // The value is written through ToString, so any object is sent as text, and a null
            // value adds no element.
            AddElement(root, XmlTag.Value, gdsRequest?.Value?.ToString());

            // Each optional flag is written only when it is set, as lowercase true or false from
            // XmlConvert.
            if (gdsRequest != null)
            {
                if (gdsRequest.Internal.HasValue)
                {
                    AddElement(root, XmlTag.Internal, XmlConvert.ToString((bool)gdsRequest.Internal));
                }
            }

            if (gdsRequest != null)
            {
                if (gdsRequest.Response.HasValue)
                {
                    AddElement(root, XmlTag.Response, XmlConvert.ToString((bool)gdsRequest.Response));
                }
            }

            return CreateDocument(root, request.RequestId);
        }

        /// <summary>
        /// The flags are lowercased before XmlConvert.ToBoolean, so True reads as true. Only a
        /// missing element yields null, and any text that is present must be a valid XML boolean.
        /// The id takes precedence over the urn, and the value stays a string.
        /// </summary>
        public override IGdsRequest Parse(XElement request)
        {
            var @internal = request.XPathSelectElement($"./{XmlTag.Internal}")?.Value;
            var response = request.XPathSelectElement($"./{XmlTag.Response}")?.Value;
            var id = request.XPathSelectElement($"./{XmlTag.Id}")?.Value;
            var urn = request.XPathSelectElement($"./{XmlTag.Urn}")?.Value;
            var value = request.XPathSelectElement($"./{XmlTag.Value}")?.Value;

            return new GdsRequestToSetValue(
                value,
                id ?? urn,
                id != null ? GdsApiIdentificationType.Id : GdsApiIdentificationType.Urn,
                @internal != null ? XmlConvert.ToBoolean(@internal.ToLower()) : (bool?)null,
                response != null ? XmlConvert.ToBoolean(response.ToLower()) : (bool?)null,
                GetRequestId(request)
            );
        }
    }
}
