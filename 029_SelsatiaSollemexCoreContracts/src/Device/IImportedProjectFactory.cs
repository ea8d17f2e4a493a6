/*
 * Creates imported-project results; failures default to NotAvailable, and successes carry a
 * status, zip stream and name suffix.
 */
using System.IO;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IImportedProjectFactory
    {
        IImportedProject CreateUnsuccessfulResult(ImportedProjectStatus failureStatus = ImportedProjectStatus.NotAvailable);
        IImportedProject CreateSuccessfulResult(ImportedProjectStatus successStatus, Stream zipSteam, string nameSuffix);
    }
}
