/*
 * Maps a device configuration update to a SetDeviceConfig command with an ipc flag and a nested
 * deviceConfig tree, and back again. Serialize turns the configuration dictionary into nested
 * elements through AddElements, and ParseConfiguration rebuilds it. Nested dictionaries become
 * nested elements, and leaves become strings.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    public class GdsRequestToSetDeviceConfigurationSerializerV1 : GdsRequestSerializerBaseV1
    {
        private struct XmlTag
        {
            public const string Ipc = "ipc";
            public const string DeviceConfiguration = "deviceConfig";
        }

        private static readonly Type SerializableType = typeof(GdsRequestToSetDeviceConfiguration);

        protected override Type CanSerializeType => SerializableType;
        protected override string Command => "SetDeviceConfig";

        public override XDocument Serialize(IGdsRequest request)
        {
            var gdsRequest = request as IGdsRequestToSetDeviceConfiguration;

            var root = CreateCommand(Command);
            // Ipc.ToString gives a capitalised True or False, which is why Parse lowercases the
            // text before calling XmlConvert.
            AddElement(root, XmlTag.Ipc, gdsRequest?.Ipc.ToString());
            AddElements(root, XmlTag.DeviceConfiguration, gdsRequest?.DeviceConfiguration);

            return CreateDocument(root, request.RequestId);
        }

        /// <summary>
        /// A missing ipc element is read as false.
        /// </summary>
        public override IGdsRequest Parse(XElement request)
        {
            var ipc = request.XPathSelectElement($"./{XmlTag.Ipc}")?.Value;

            return new GdsRequestToSetDeviceConfiguration(
                XmlConvert.ToBoolean(ipc?.ToLower() ?? "false"),
                ParseConfiguration(request.XPathSelectElement($"./{XmlTag.DeviceConfiguration}")),
                GetRequestId(request)
            );
        }

        /// <summary>
        /// Child elements that have children of their own are parsed recursively, and leaf text is
        /// stored as a string. A missing element gives null, and an element without children gives
        /// an empty dictionary. Two siblings with the same name make Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private IDictionary<string, object> ParseConfiguration(XElement configuration)
        {
            if (configuration == null) return null;

            var result = new Dictionary<string, object>();
            configuration.Elements().ForEach(subElement =>
            {
                if (subElement.HasElements)
                { 
                    result.Add(subElement.Name.LocalName, ParseConfiguration(subElement));
                }
                else
                {
                    result.Add(subElement.Name.LocalName, subElement.Value);
                }
            });

            return result;
        }
    }
}
