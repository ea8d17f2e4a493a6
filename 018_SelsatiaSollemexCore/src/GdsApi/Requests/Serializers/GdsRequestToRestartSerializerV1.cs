/*
 * Maps a restart request to a Restart command whose type element holds the name of the restart
 * type's enum value, and back again.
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
    public class GdsRequestToRestartSerializerV1 : GdsRequestSerializerBaseV1
    {
        private struct XmlTag
        {
            public const string Type = "type";
        }

        /// <summary>
        /// All GdsRestartType values are cached once, so Parse can match element text against their
        /// names.
        /// </summary>
        private static readonly IList<GdsRestartType> RestartTypes = Enum.GetValues(typeof(GdsRestartType))
            .Cast<GdsRestartType>()
            .ToList();
        private static readonly Type SerializableType = typeof(GdsRequestToRestart);

        protected override Type CanSerializeType => SerializableType;
        protected override string Command => "Restart";

        public override XDocument Serialize(IGdsRequest request)
        {
            var gdsRequest = request as IGdsRequestToRestart;

            var root = CreateCommand(Command);
            // The name comes from Enum.ToString. A request of another type gives null, so no type
            // element is written.
            AddElement(root, XmlTag.Type, gdsRequest?.RestartType.ToString());

            return CreateDocument(root, request.RequestId);
        }

        /// <summary>
        /// The match is exact and case-sensitive. Single throws InvalidOperationException when the
        /// text matches no name or the element is missing. The message format is always set to Xml.
        /// </summary>
        public override IGdsRequest Parse(XElement request)
        {
            return new GdsRequestToRestart(
                RestartTypes.Single(enm => enm.ToString().Equals(request.XPathSelectElement($"./{XmlTag.Type}")?.Value)),
                GetRequestId(request),
                GdsApiMessageFormat.Xml
            );
        }
    }
}
