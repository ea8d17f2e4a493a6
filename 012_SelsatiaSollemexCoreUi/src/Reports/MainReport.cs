namespace Selsatia.Sollemex.Core.Ui.Reports
{
    /// <summary>
    /// The report definition of the main report: the cover with the project, address and installer data, into which the chapter reports are added as sub-reports.
    /// Its designed layout is not part of this source; the report is shipped in its plainest form and
    /// gets its data source from the report information that creates it.
    /// </summary>
    public class MainReport : Telerik.Reporting.Report
    {
    }
}
