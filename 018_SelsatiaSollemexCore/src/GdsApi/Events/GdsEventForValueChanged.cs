using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.GdsApi.Responses;

namespace Selsatia.Sollemex.Core.GdsApi.Events
{
    /// <summary>
    /// Unlike the other events, this one starts with a zero-code, empty error object instead of
    /// null. Error is therefore never null unless it is set so later.
    /// </summary>
    public class GdsEventForValueChanged : GdsEventBase, IGdsEventForValueChanged
    {
        public GdsEventForValueChanged()
        {
            Error = new GdsResponseError(0, string.Empty, string.Empty);
        }

        /// <summary>
        /// Gets thi ID of the functional channel.
        /// </summary>
        public int Id { get; internal set; }

        /// <summary>
        /// Gets the URN of the functional channel.
        /// </summary>
        public string Urn { get; internal set; }

        /// <summary>
        /// Gets the new, already processed value assigned for the functional channel.
        /// </summary>
        public string New { get; internal set; }

        /// <summary>
        /// Gets the old, already processed value assigned for the functional channel.
        /// </summary>
        public string Old { get; internal set; }

        /// <summary>
        /// Gets the new, not processed yet, value assigned for the functional channel.
        /// </summary>
        public string NewInternal { get; internal set; }

        /// <summary>
        /// Gets the old, not processed yet, value assigned for the functional channel.
        /// </summary>
        public string OldeInternal { get; internal set; }

        /// <summary>
        /// Gets the state of the functional channel's value.
        /// </summary>
        public GdsApiValueState? State { get; internal set; }

        public override string ToString()
        {
            // The OldeInternal property is logged under the label "OldInternal".
            return $"ValueChangedEvent | {base.ToString()}; Id: {Id}; Urn: {Urn}; New: {New}; Old: {Old}; NewInternal: {NewInternal}; OldInternal: {OldeInternal}; State: {State}";
        }
    }
}
