/*
 * Import options adding whether names and data point types are changed.
 */
namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport
{
    public interface IImportOptionsGa : IImportOptions
    {
        bool ChangeNames { get; set; }

        bool ChangeDatapointTypes { get; set;  }
    }
}
