using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;

namespace Selsatia.Sollemex.Core.GdsApi.Events
{
    /// <summary>
    /// EventType is null for state types not known to the enum.
    /// </summary>
    public class GdsEventForStateChanged : GdsEventBase, IGdsEventForStateChanged
    {
        /// <summary>
        ///     Gets the type of the event. Will be null if the current type is not supported by this library.
        /// </summary>
        public GdsApiStateType? EventType { get; internal set; }

        public override string ToString()
        {
            return $"StateChanged | {base.ToString()}; EventType: {EventType}";
        }
    }
}
