/*
 * Outcome of a major-change update: a status and a message.
 */
using Selsatia.Sollemex.Core.Contracts.Import;

namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IMajorChangeUpdateResult
    {
        MajorChangeResultStatus Status { get; }

        string Message { get; }
    }
}
