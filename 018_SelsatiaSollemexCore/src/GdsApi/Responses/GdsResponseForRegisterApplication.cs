/*
 * Response type with no fields beyond its base: CreateDefault yields an instance already flagged
 * HasError, and ToString prefixes the base class's text with the class name.
 */
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;


namespace Selsatia.Sollemex.Core.GdsApi.Responses {
    public class GdsResponseForRegisterApplication : GdsResponseBase, IGdsResponseForRegisterApplication {
        public static IGdsResponseForRegisterApplication CreateDefault() {
            return new GdsResponseForRegisterApplication() { HasError = true };
        }

        public override string ToString() {
            return "GdsResponseForRegisterApplication | " + base.ToString();
        }
    }
}
