namespace Selsatia.Sollemex.Core.Ui.Reports
{
    /// <summary>
    /// The report definition of the general chapter: geo position, time zone and time (NTP) settings of the project.
    /// Its designed layout is not part of this source; the report is shipped in its plainest form and
    /// gets its data source from the report information that creates it.
    /// </summary>
    public class GeneralReport : Telerik.Reporting.Report
    {
    }
}
