/*
 * Outcome of one major-change handler: a status and a message.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IMajorChangeResult
    {
        MajorChangeResultStatus Status { get; }

        string Message { get; }
    }
}
