namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport
{
    /// <summary>
    /// Options chosen by the user for an import.
    /// </summary>
    public interface IImportOptions
    {
    }
}
