using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.GdsApi.Events
{
    /// <summary>
    /// All three fields are nullable, since the event may lack any of them.
    /// </summary>
    public class GdsEventForConfigurationChanged : GdsEventBase, IGdsEventForConfigurationChanged
    {
        /// <summary>
        /// Gets the kind of changes which caused the event to be triggered.
        /// </summary>
        public GdsApiConfigurationSource? What { get; internal set; }

        /// <summary>
        /// Gets the id of the parent top level or sub level functional channel.
        /// </summary>
        public int? Id { get; internal set; }

        /// <summary>
        /// Gets the URN of the parent top level or sub level functional channel.
        /// </summary>
        public string Urn { get; internal set; }

        public override string ToString()
        {
            // The prefix names the event type so log lines can be told apart.
            return $"GdsEventForConfigurationChanged | {base.ToString()}; Urn: {Urn}; Id: {Id}; What: {What}";
        }
    }
}
