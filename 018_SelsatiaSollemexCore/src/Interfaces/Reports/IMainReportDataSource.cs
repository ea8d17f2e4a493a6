/*
 * A report source exposing the project name, print date and documentation, all as strings.
 */
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Core.Interfaces.Reports
{
    public interface IMainReportDataSource:IReportSource
    {
        string ProjectName { get; }
        string PrintDate { get; }
        string Documentation { get; }
    }
}
