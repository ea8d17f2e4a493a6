/*
 * Holds one handler's outcome; its setters are internal, so only this assembly assigns Status and
 * Message.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;

namespace Selsatia.Sollemex.Core.Import
{
    internal class MajorChangeResult : IMajorChangeResult
    {
        public MajorChangeResultStatus Status { get; internal set; }

        public string Message { get; internal set; }
    }
}
