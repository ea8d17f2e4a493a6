using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Describes a request to change messaging format
    /// </summary>
    public class GdsRequestToSetMessageFormat : GdsRequestBase, IGdsRequestToSetMessageFormat
    {
        /// <inheritdoc />
        public GdsRequestToSetMessageFormat(GdsApiMessageFormat reponseFormat, string requestId = null) : base(requestId)
        {
            // This is the format wanted for responses. The request's own Format stays at the
            // default because none is passed to the base.
            ResponseFormat = reponseFormat;
        }

        /// <inheritdoc />
        public GdsApiMessageFormat ResponseFormat { get; }
    }
}
