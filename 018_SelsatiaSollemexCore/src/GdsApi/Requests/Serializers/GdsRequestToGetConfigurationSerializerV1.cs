/*
 * Maps a configuration lookup to a GetConfiguration command whose optional object element holds
 * either an id child or a urn child, and reads it back.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    public class GdsRequestToGetConfigurationSerializerV1 : GdsRequestSerializerBaseV1
    {
        private struct XmlTag
        {
            public const string ConfigObjectSpec = "object";
            public const string ConfigObjectId = "id";
            public const string ConfigObjectUrn = "urn";
        }

        private static readonly Type SerializableType = typeof(GdsRequestToGetConfiguration);

        protected override Type CanSerializeType => SerializableType;
        protected override string Command => "GetConfiguration";

        /// <summary>
        /// For an Id request with value 42, the body becomes
        /// &lt;object&gt;&lt;id&gt;42&lt;/id&gt;&lt;/object&gt;. Any other identification type
        /// writes &lt;urn&gt; instead, and a null or blank identifier leaves out the object element
        /// entirely.
        /// </summary>
        public override XDocument Serialize(IGdsRequest request)
        {
            var gdsRequest = request as IGdsRequestToGetConfiguration;

            var root = CreateCommand(Command);

            if (!String.IsNullOrWhiteSpace(gdsRequest?.IdentifierValue))
            {
                // A dictionary with a single entry lets AddElements build the object wrapper and
                // its one child in a single call.
                var configObjectSpec = new Dictionary<string, object>()
                {
                    {
                        gdsRequest.IdentificationType == GdsApiIdentificationType.Id
                            ? XmlTag.ConfigObjectId
                            : XmlTag.ConfigObjectUrn, gdsRequest.IdentifierValue
                    }
                };

                AddElements(root, XmlTag.ConfigObjectSpec, configObjectSpec);
            }

            return CreateDocument(root, request.RequestId);
        }

        /// <summary>
        /// When both id and urn are present, the id wins. When neither is present, the identifier
        /// is null and the type defaults to Urn.
        /// </summary>
        public override IGdsRequest Parse(XElement request)
        {
            var idValue = request.XPathSelectElement($"./{XmlTag.ConfigObjectSpec}/{XmlTag.ConfigObjectId}")?.Value;
            var urnValue = request.XPathSelectElement($"./{XmlTag.ConfigObjectSpec}/{XmlTag.ConfigObjectUrn}")?.Value;

            return new GdsRequestToGetConfiguration(
                idValue ?? urnValue,
                idValue != null
                    ? GdsApiIdentificationType.Id
                    : GdsApiIdentificationType.Urn,
                GetRequestId(request)
            );
        }
    }
}
