using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents a request to restart the device which results in starting all services which allows
    /// to access all devices again.
    /// </summary>
    public class GdsRequestToRestart : GdsRequestBase, IGdsRequestToRestart
    {
        /// <inheritdoc />
        public GdsRestartType RestartType { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToRestart"/> class.
        /// </summary>
        /// <param name="restartType">Type of restart</param>
        public GdsRequestToRestart(GdsRestartType restartType, string requestId = null, GdsApiMessageFormat format = GdsApiMessageFormat.Default) : base(requestId, format)
        {
            // This is the only request here that passes a format through to the base.
            RestartType = restartType;
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // The request id is left out of this text, so two restarts of the same type log alike.
            return $"RequestToRestart| Type: {RestartType}";
        }
    }
}
