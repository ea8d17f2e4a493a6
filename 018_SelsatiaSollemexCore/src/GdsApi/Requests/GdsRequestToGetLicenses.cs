using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents the request to fetch a filtered list of licenses, that have been approved by the license server.
    /// </summary>
    public class GdsRequestToGetLicenses : GdsRequestBase, IGdsRequestToGetLicenses
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToGetLicenses"/> class.
        /// </summary>
        public GdsRequestToGetLicenses(string vendor = null, string domain = null, string feature = null,
            bool? raw = null, string requestId = null)
            : base(requestId)
        {
            // Each filter may be null. The serializer writes raw only when it has a value, and
            // parsing turns a blank raw element back into null.
            this.Vendor = vendor;
            this.Domain = domain;
            this.Feature = feature;
            this.Raw = raw;
        }

        /// <inheritdoc />
        public string Vendor { get; }

        /// <inheritdoc />
        public string Domain { get; }

        /// <inheritdoc />
        public string Feature { get; }

        /// <inheritdoc />
        public bool? Raw { get; }
    }
}
