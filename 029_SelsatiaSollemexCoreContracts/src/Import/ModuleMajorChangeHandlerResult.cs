/*
 * Immutable success flag with an optional message that defaults to an empty string rather than
 * null.
 */
namespace Selsatia.Sollemex.Core.Contracts.Import {
    public class ModuleMajorChangeHandlerResult : IModuleMajorChangeHandlerResult {
        public ModuleMajorChangeHandlerResult(bool success, string message = "") {
            Success = success;
            Message = message;
        }

        public bool Success { get; }

        public string Message { get; }
    }
}
