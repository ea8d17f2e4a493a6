using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Universal.Logging;
using log4net;


namespace Selsatia.Sollemex.Core.GdsApi.Responses {
    /// <summary>
    /// Response for the getValue method.
    /// </summary>
    public class GdsResponseForGetValue : GdsResponseBase, IGdsResponseForGetValue {
        /// <summary>
        /// Shared by all instances; CreateDefault writes to it every time a default result is
        /// built.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(GdsResponseForGetValue));

        /// <summary>
        /// ID of the Request.
        /// </summary>
        public int Id { get; internal set; }

        /// <summary>
        /// URN of the channel.
        /// </summary>
        public string Urn { get; internal set; }

        /// <summary>
        /// Value of the request.
        /// </summary>
        public string Value { get; internal set; }

        /// <summary>
        /// The <see cref="ValueState"/> of the request.
        /// </summary>
        public string ValueState { get; internal set; }

        /// <summary>
        /// Generates the default response for when the server doesn't respond.
        /// </summary>
        /// <returns>Returns the default Value.</returns>
        public static IGdsResponseForGetValue CreateDefault() {
            // Logged at info level, so every missing reply leaves one line in the log.
            Log.Info("Create Default for GdsResponseForGetValue cause RESPONSE MISSING");
            // HasError is the only field set; Id stays 0 and Urn, Value and ValueState stay null.
            return new GdsResponseForGetValue { HasError = true };
        }

        /// <summary>
        /// Generates the clear text string for this object.
        /// </summary>
        /// <returns>Returns the clear text string</returns>
        public override string ToString() {
            return string.Format("GdsResponseForGetValue | {0}; Id: {1}; Urn: {2}; Value: {3}; ValueState: {4}, Error: {5}", base.ToString(), Id, Urn, Value, ValueState, Error);
        }
    }
}
