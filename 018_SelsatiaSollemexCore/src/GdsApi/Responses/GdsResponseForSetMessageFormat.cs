/*
 * Response type carrying nothing beyond its base: CreateDefault returns an instance with HasError
 * set, and ToString puts the class name before the base text.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;


namespace Selsatia.Sollemex.Core.GdsApi.Responses {
    public class GdsResponseForSetMessageFormat : GdsResponseBase, IGdsResponseForSetMessageFormat {
        public static IGdsResponseForSetMessageFormat CreateDefault() {
            return new GdsResponseForSetMessageFormat() { HasError = true };
        }

        public override string ToString() {
            return "GdsResponseForSetMessageFormat | " + base.ToString();
        }
    }
}
