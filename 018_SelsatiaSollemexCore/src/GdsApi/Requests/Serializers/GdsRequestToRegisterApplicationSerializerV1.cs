/*
 * Maps an application registration request to a RegisterApplication command with applicationId and
 * instanceId elements, and back again.
 */
using System;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    public class GdsRequestToRegisterApplicationSerializerV1 : GdsRequestSerializerBaseV1
    {
        private struct XmlTag
        {
            public const string ApplicationId = "applicationId";
            public const string InstanceId = "instanceId";
        }

        private static readonly Type SerializableType = typeof(GdsRequestToRegisterApplication);

        protected override Type CanSerializeType => SerializableType;
        protected override string Command => "RegisterApplication";

        /// <summary>
        /// A null application id or instance id is left out rather than written as an empty
        /// element, while an empty string still produces an empty element.
        /// </summary>
        public override XDocument Serialize(IGdsRequest request)
        {
            var gdsRequest = request as IGdsRequestToRegisterApplication;

            var root = CreateCommand(Command);
            AddElement(root, XmlTag.ApplicationId, gdsRequest?.ApplicationId);
            AddElement(root, XmlTag.InstanceId, gdsRequest?.InstanceId);

            return CreateDocument(root, request.RequestId);
        }

        /// <summary>
        /// Either element may be missing, and then the matching constructor argument is null. The
        /// request id follows the same rule.
        /// </summary>
        public override IGdsRequest Parse(XElement request)
        {
            return new GdsRequestToRegisterApplication(
                request.XPathSelectElement($"./{XmlTag.ApplicationId}")?.Value,
                request.XPathSelectElement($"./{XmlTag.InstanceId}")?.Value,
                GetRequestId(request)
            );
        }
    }
}
