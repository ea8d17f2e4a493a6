/*
 * Overall major-change status, which UpdateStatus can change after creation.
 */
using Selsatia.Sollemex.Core.Contracts.Import;
namespace Selsatia.Sollemex.Core.Interfaces.Import
{
    public interface IMajorChangeResults
    {
        MajorChangeResultStatus Status { get; }

        void UpdateStatus(MajorChangeResultStatus status);
    }
}
