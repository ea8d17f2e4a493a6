using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    /// <summary>
    /// Provides methods to serialize instances of <see cref="IGdsRequestToGetAppValue"/>.
    /// </summary>
    public class GdsRequestToGetAppValueSerializerV1 : GdsRequestSerializerBaseV1
    {
        /// <summary>
        /// Provides names of XML tags of GDS API messages to form the messages.
        /// </summary>
        private struct XmlTag
        {
            public const string AppName = @"appName";
            public const string Key = @"key";
        }

        /// <summary>
        /// Defines the type, that uniquely identifies the serialized message.
        /// </summary>
        private static readonly Type SerializableType = typeof(GdsRequestToGetAppValue);

        /// <summary>
        /// Defines all valid app names, with their associated API string representation.
        /// </summary>
        private static readonly IDictionary<GdsApiAppName, string> AppNames = new Dictionary<GdsApiAppName, string>
        {
            {GdsApiAppName.Dcs, "DCS"}
        };

        /// <summary>
        /// Defines all valid request keys, with their associated API string representation.
        /// </summary>
        private static readonly IDictionary<GdsApiRequestKey, string> RequestKeys = new Dictionary<GdsApiRequestKey, string>
        {
            {GdsApiRequestKey.RequestedConfiguration, "RequestedConfiguration"},
        };

        /// <inheritdoc />
        protected override Type CanSerializeType => SerializableType;

        /// <inheritdoc />
        protected override string Command => "GetAppValue";

        /// <inheritdoc />
        public override XDocument Serialize(IGdsRequest request)
        {
            var requestToGetAppValue = request as IGdsRequestToGetAppValue;
            var command = CreateCommand(Command);
            if (requestToGetAppValue != null)
            {
                // Indexing throws KeyNotFoundException for an app name or key not listed in the
                // tables above.
                AddElement(command, XmlTag.AppName, AppNames[requestToGetAppValue.AppName]);
                AddElement(command, XmlTag.Key, RequestKeys[requestToGetAppValue.RequestKey]);
            }

            return CreateDocument(command, request.RequestId);
        }

        /// <inheritdoc />
        public override IGdsRequest Parse(XElement request)
        {
            // This is a reverse lookup by exact, case-sensitive string match. An unknown or
            // missing value leaves the array empty, and parsing then falls back to DCS and
            // RequestedConfiguration instead of failing.
            var apps = AppNames
                .Where(
                    entry =>
                        entry.Value.Equals(request.XPathSelectElement(XmlTag.AppName)?.Value,
                            StringComparison.InvariantCulture))
                .Select(entry => entry.Key)
                .ToArray();
            var keys = RequestKeys
                .Where(
                    entry =>
                        entry.Value.Equals(request.XPathSelectElement(XmlTag.Key)?.Value,
                            StringComparison.InvariantCulture))
                .Select(entry => entry.Key)
                .ToArray();

            return new GdsRequestToGetAppValue(
                apps.Any() ? apps.First() : GdsApiAppName.Dcs,
                keys.Any() ? keys.First() : GdsApiRequestKey.RequestedConfiguration, GetRequestId(request));
        }
    }
}
