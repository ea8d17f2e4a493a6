using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;


namespace Selsatia.Sollemex.Core.GdsApi.Responses {
    /// <summary>
    /// Response for the setValue method.
    /// </summary>
    public class GdsResponseForSetValue : GdsResponseBase, IGdsResponseForSetValue {
        /// <summary>
        /// ID of the channel which was changed.
        /// </summary>
        public int Id { get; internal set; }

        /// <summary>
        /// URN of the channel, which was changed.
        /// </summary>
        public string Urn { get; internal set; }

        /// <summary>
        /// Value of the channel, which was changed.
        /// </summary>
        public object Value { get; internal set; }

        /// <summary>
        /// Default result: HasError is true, Id stays 0, and Urn and Value stay null.
        /// </summary>
        public static IGdsResponseForSetValue CreateDefault() {
            return new GdsResponseForSetValue() { HasError = true };
        }
        /// <summary>
        /// Value is an object and is printed through its own ToString; a null Value prints as an
        /// empty string.
        /// </summary>
        public override string ToString() {
            return string.Format("GdsResponseForSetValue | {0}; Id: {1}; Urn: {2}; Value: {3}", base.ToString(), Id, Urn, Value);
        }
    }
}
