using System;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi.Events
{
    /// <summary>
    /// Common part of server events: version and error, both optional.
    /// </summary>
    public abstract class GdsEventBase : IGdsEvent
    {
        /// <summary>
        ///     Gets the version of the event. Will be null if the version is missing on the event.
        /// </summary>
        public Version Version { get; internal set; }

        /// <summary>
        ///     Gets the error details for this event. Returns null if no error is present.
        /// </summary>
        public IGdsResponseError Error { get; internal set; }

        public override string ToString()
        {
            // Version is left out of the text.
            return $"Error: {Error}";
        }
    }
}
