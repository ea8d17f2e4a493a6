/*
 * Maps a value read request to a GetValue command holding either an id or a urn element, plus an
 * optional internal flag, and reads it back.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    public class GdsRequestToGetValueSerializerV1 : GdsRequestSerializerBaseV1
    {
        private struct XmlTag
        {
            public const string Id = "id";
            public const string Urn = "urn";
            public const string Internal = "internal";
        }

        private static readonly Type SerializableType = typeof(GdsRequestToGetValue);

        protected override Type CanSerializeType => SerializableType;
        protected override string Command => "GetValue";

        public override XDocument Serialize(IGdsRequest request)
        {
            var gdsRequest = request as IGdsRequestToGetValue;

            var root = CreateCommand(Command);
            
            // Only an explicit Id type writes <id>. Urn, and a request of another type, write
            // <urn>, and a null identifier adds nothing.
            if (gdsRequest?.IdentificationType == GdsApiIdentificationType.Id)
            {
                AddElement(root, XmlTag.Id, gdsRequest.IdentifierValue);
            }
            else
            {
                AddElement(root, XmlTag.Urn, gdsRequest?.IdentifierValue);
            }

            // The internal flag is written only when it is set, as lowercase true or false, so an
            // unset flag leaves no element.
            if (gdsRequest != null)
            {
                if (gdsRequest.Interal.HasValue)
                {
                    AddElement(root, XmlTag.Internal, XmlConvert.ToString((bool)gdsRequest.Interal));
                }
            }

            return CreateDocument(root, request.RequestId);
        }

        /// <summary>
        /// The id takes precedence over the urn, and with neither present the identifier is null
        /// with type Urn. A missing or blank internal element gives null; otherwise its text must
        /// be a valid XML boolean.
        /// </summary>
        public override IGdsRequest Parse(XElement request)
        {
            var id = request.XPathSelectElement($"./{XmlTag.Id}")?.Value;
            var urn = request.XPathSelectElement($"./{XmlTag.Urn}")?.Value;
            var @internal = request.XPathSelectElement($"./{XmlTag.Internal}")?.Value;

            return new GdsRequestToGetValue(
                id ?? urn,
                id != null ? GdsApiIdentificationType.Id : GdsApiIdentificationType.Urn,
                string.IsNullOrWhiteSpace(@internal) ? (bool?)null : XmlConvert.ToBoolean(@internal),
                GetRequestId(request)
            );
        }
    }
}
