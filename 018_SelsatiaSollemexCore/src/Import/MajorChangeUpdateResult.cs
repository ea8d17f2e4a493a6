/*
 * Holds the status and message of one update; only code in this assembly can set them.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;

namespace Selsatia.Sollemex.Core.Import
{
    internal class MajorChangeUpdateResult : IMajorChangeUpdateResult
    {
        public MajorChangeResultStatus Status { get; internal set; }

        public string Message { get; internal set; }
    }
}
