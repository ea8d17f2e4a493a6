using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents a request to get a value of an application, that is connected to the GDS.
    /// </summary>
    public class GdsRequestToGetAppValue : GdsRequestBase, IGdsRequestToGetAppValue
    {
        /// <inheritdoc />
        public GdsApiAppName AppName { get; }

        /// <inheritdoc />
        public GdsApiRequestKey RequestKey { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToGetAppValue"/> class.
        /// </summary>
        /// <param name="appName">Represents the application, that need to provide the value</param>
        /// <param name="requestKey">Represents the value, that need to be provided</param>
        /// <param name="requestId">Uniquely identifies the request</param>
        public GdsRequestToGetAppValue(
            GdsApiAppName appName = GdsApiAppName.Dcs,
            GdsApiRequestKey requestKey = GdsApiRequestKey.RequestedConfiguration,
            string requestId = null)
            : base(requestId)
        {
            // The defaults are the only entries the V1 serializer tables can map, so a request
            // built without arguments can always be serialized. Other enum values are not listed
            // there.
            AppName = appName;
            RequestKey = requestKey;
        }
    }
}
