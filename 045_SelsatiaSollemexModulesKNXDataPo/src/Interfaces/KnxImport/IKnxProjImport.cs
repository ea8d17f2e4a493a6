namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport
{
    /// <summary>
    /// Executes the KNX project file import
    /// </summary>
    public interface IKnxProjImport
    {
        /// <summary>
        /// Executes the import of the given knx file name
        /// </summary>
        /// <param name="knxFileName">Name of the knx file.</param>
        /// <returns>Results of the import</returns>
        IImportResult Execute(string knxFileName);
    }

}
