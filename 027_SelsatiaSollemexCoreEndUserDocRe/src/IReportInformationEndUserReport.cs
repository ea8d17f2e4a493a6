/*
 * Couples a section type with a method that returns its Telerik report.
 */
namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    public interface IReportInformationEndUserReport
    {
        EndUserSectionReportType ReportType { get; }

        Telerik.Reporting.Report GetReport();
    }
}
