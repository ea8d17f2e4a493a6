/*
 * Converts a device configuration request to a GetDeviceConfig command that carries a single ipc
 * boolean, and back again.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    public class GdsRequestToGetDeviceConfigurationSerializerV1 : GdsRequestSerializerBaseV1
    {
        private struct XmlTag
        {
            public const string Ipc = "ipc";
        }

        private static readonly Type SerializableType = typeof(GdsRequestToGetDeviceConfiguration);

        protected override Type CanSerializeType => SerializableType;
        protected override string Command => "GetDeviceConfig";

        public override XDocument Serialize(IGdsRequest request)
        {
            var gdsRequest = request as IGdsRequestToGetDeviceConfiguration;

            var root = CreateCommand(Command);
            // A request of another type yields false. XmlConvert writes the flag as lowercase true
            // or false.
            AddElement(root, XmlTag.Ipc, XmlConvert.ToString(gdsRequest?.Ipc ?? false));

            return CreateDocument(root, request.RequestId);
        }

        /// <summary>
        /// The ipc text goes through XmlConvert.ToBoolean, which accepts only true, false, 1 and 0.
        /// </summary>
        public override IGdsRequest Parse(XElement request)
        {
            return new GdsRequestToGetDeviceConfiguration(
                XmlConvert.ToBoolean(request.XPathSelectElement("./" + XmlTag.Ipc).Value),
                GetRequestId(request)
            );
        }
    }
}
