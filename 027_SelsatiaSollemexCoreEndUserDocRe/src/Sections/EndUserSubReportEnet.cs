namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    /// <summary>
    /// The report definition of the Enet section: the list of the project's functions switched over
    /// eNet. Its designed layout is not part of this source; the report is shipped in its plainest form
    /// and gets its data source from the report information that creates it.
    /// </summary>
    public class EndUserSubReportEnet : Telerik.Reporting.Report
    {
    }
}
