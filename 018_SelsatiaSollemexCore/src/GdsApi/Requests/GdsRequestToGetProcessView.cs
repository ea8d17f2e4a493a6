using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests;

// ReSharper disable once CheckNamespace
namespace Selsatia.Sollemex.Core.GdsApi.Requests
{
    /// <summary>
    /// Represents the request to fetch the loaded code dependency overview, aka. "the process view", if the
    /// system that is connected to the GDS, supports this message.
    /// </summary>
    public class GdsRequestToGetProcessView : GdsRequestBase, IGdsRequestToGetProcessView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="GdsRequestToGetProcessView"/> class.
        /// </summary>
        public GdsRequestToGetProcessView(bool? all = null, bool? cached = true, bool? ui = null, string requestId = null)
            : base(requestId)
        {
            // Null means the flag is left out of the message. Cached defaults to true here, but
            // parsing a message without a cached element yields null.
            All = all;
            Cached = cached;
            Ui = ui;
        }

        /// <inheritdoc />
        public bool? All { get; }

        /// <inheritdoc />
        public bool? Cached { get; }

        /// <inheritdoc />
        public bool? Ui { get; }
    }
}
