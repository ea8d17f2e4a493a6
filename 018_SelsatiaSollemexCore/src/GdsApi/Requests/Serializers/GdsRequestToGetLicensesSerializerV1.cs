/*
 * Converts license list requests to and from a "GetLicenses" XML command. Its optional vendor,
 * domain, feature and raw children act as filters. Parse rebuilds a GdsRequestToGetLicenses from
 * the same tag names, with the request id read from the message.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    /// <summary>
    /// Provides methods to serialize instances of <see cref="IGdsRequestToGetLicenses"/>.
    /// </summary>
    public class GdsRequestToGetLicensesSerializerV1 : GdsRequestSerializerBaseV1
    {
        /// <summary>
        /// Provides names of XML tags of GDS API messages to form the messages.
        /// </summary>
        private struct XmlTag
        {
            public const string Vendor = @"vendor";
            public const string Domain = @"domain";
            public const string Feature = @"feature";
            public const string Raw = @"raw";
        }

        /// <summary>
        /// Defines the type, that uniquely identifies the serialized message.
        /// </summary>
        private static readonly Type SerializableType = typeof(GdsRequestToGetLicenses);

        /// <inheritdoc />
        protected override Type CanSerializeType => SerializableType;

        /// <inheritdoc />
        protected override string Command => "GetLicenses";

        /// <inheritdoc />
        public override XDocument Serialize(IGdsRequest request)
        {
            // This is a soft cast. Any other request type still yields a GetLicenses command, with
            // every filter null and no raw element, but request itself must not be null.
            var requestWithLicenseFilter = request as IGdsRequestToGetLicenses;
            var command = CreateCommand(Command);
            AddElement(command, XmlTag.Vendor, requestWithLicenseFilter?.Vendor);
            AddElement(command, XmlTag.Domain, requestWithLicenseFilter?.Domain);
            AddElement(command, XmlTag.Feature, requestWithLicenseFilter?.Feature);
            // Raw is written only when it is set, as XmlConvert's "true" or "false". Parse turns a
            // missing raw element back into null.
            if (requestWithLicenseFilter?.Raw != null)
                AddElement(command, XmlTag.Raw, XmlConvert.ToString(requestWithLicenseFilter.Raw.Value));
            return CreateDocument(command, request.RequestId);
        }

        /// <inheritdoc />
        public override IGdsRequest Parse(XElement request)
        {
            // Raw is read with Element and the other fields with a bare-name XPath. Both take the
            // first direct child with that name.
            var raw = request.Element(XmlTag.Raw)?.Value;
            var vendor = request.XPathSelectElement(XmlTag.Vendor)?.Value;
            var domain = request.XPathSelectElement(XmlTag.Domain)?.Value;
            var feature = request.XPathSelectElement(XmlTag.Feature)?.Value;
            // Empty or whitespace raw text means null. Other text goes through
            // XmlConvert.ToBoolean, so "1" gives true and text such as "yes" throws a
            // FormatException.
            return new GdsRequestToGetLicenses(vendor, domain, feature,
                !string.IsNullOrWhiteSpace(raw) ? XmlConvert.ToBoolean(raw) : (bool?) null, GetRequestId(request));
        }
    }
}
