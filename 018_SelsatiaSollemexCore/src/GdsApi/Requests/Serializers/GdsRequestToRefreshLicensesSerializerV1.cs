using System;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests.Serializers
{
    /// <summary>
    /// Provides methods to serialize instances of <see cref="IGdsRequestToRefreshLicenses"/>.
    /// </summary>
    public class GdsRequestToRefreshLicensesSerializerV1 : GdsRequestSerializerBaseV1
    {
        /// <summary>
        /// Defines the type, that uniquely identifies the serialized message.
        /// </summary>
        private static readonly Type SerializableType = typeof(GdsRequestToRefreshLicenses);

        /// <inheritdoc />
        protected override Type CanSerializeType => SerializableType;

        /// <inheritdoc />
        protected override string Command => "RefreshLicenses";

        /// <inheritdoc />
        public override XDocument Serialize(IGdsRequest request)
        {
            var requestWithLicenseFilter = request as IGdsRequestToGetLicenses;
            var command = CreateCommand(Command);
            // The message carries no filter elements, only the command and the request id.
            return CreateDocument(command, requestWithLicenseFilter?.RequestId ?? request.RequestId);
        }

        /// <inheritdoc />
        public override IGdsRequest Parse(XElement request)
        {
            // Anything in the element beyond the request id is ignored.
            return new GdsRequestToRefreshLicenses(GetRequestId(request));
        }
    }
}
