using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    /// <summary>
    /// Provides methods to serialize instances of <see cref="GdsRequestApplicationEvent"/>.
    /// </summary>
    internal class GdsRequestToGetApplicationEventSerializerV1 : GdsRequestSerializerBaseV1
    {
        /// <summary>
        /// Provides names of XML tags of GDS API messages to form the messages.
        /// </summary>
        private struct XmlTag
        {
            public const string Http = @"http";
            public const string Host = @"host";
            public const string Path = @"path";
        }

        /// <inheritdoc />
        protected override Type CanSerializeType => typeof(GdsRequestApplicationEvent.UsageStatisticsGdsRequest);

        /// <inheritdoc />
        protected override string Command { get; } = "GetUsageStatistics";

        /// <inheritdoc />
        public override XDocument Serialize(IGdsRequest request)
        {
            var command = CreateCommand(Command);
            // Elements are added only for the usage statistics interface. Any other request still
            // yields an empty command carrying its request id.
            if (request is GdsRequestApplicationEvent.IUsageStatisticsGdsRequest usageStatisticsRequest)
            {
                AddElement(command, XmlTag.Http, XmlConvert.ToString(usageStatisticsRequest.Http));
                AddElement(command, XmlTag.Host, usageStatisticsRequest.Host);
                AddElement(command, XmlTag.Path, usageStatisticsRequest.Path);
            }

            return CreateDocument(command, request.RequestId);
        }

        /// <inheritdoc />
        public override IGdsRequest Parse(XElement request)
        {
            // A missing element gives null. The object initializer then overwrites the settings
            // defaults with null, and IsValid becomes false.
            var httpValue = request.XPathSelectElement(XmlTag.Http)?.Value;
            var hostValue = request.XPathSelectElement(XmlTag.Host)?.Value;
            var pathValue = request.XPathSelectElement(XmlTag.Path)?.Value;
            
            return new GdsRequestApplicationEvent.UsageStatisticsGdsRequest
            {
                RequestId = GetRequestId(request),
                Http = ToBool(httpValue),
                Host = hostValue,
                Path = pathValue
            };
        }

        /// <summary>
        /// Converts the given XML value to a boolean, treating a missing value as <c>true</c>.
        /// </summary>
        private static bool ToBool(string value)
        {
            // Null or "" gives true, "false" or "0" gives false, and "1" gives true. Any other
            // text makes XmlConvert throw a FormatException.
            return string.IsNullOrEmpty(value) || XmlConvert.ToBoolean(value);
        }
    }
}
