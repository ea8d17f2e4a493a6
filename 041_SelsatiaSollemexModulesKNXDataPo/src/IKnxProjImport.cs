/*
 * Imports a KNX project file, optionally with a password, and reports the outcome as a result
 * object.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.Contracts
{
    public interface IKnxProjImport
    {
        KnxProjImportResult Execute(string knxFileName, string password = "");
    }
}
