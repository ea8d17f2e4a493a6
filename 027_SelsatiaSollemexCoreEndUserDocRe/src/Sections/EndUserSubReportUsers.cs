namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    /// <summary>
    /// The report definition of the Users section: the table of the project's users and the blank rows
    /// for users added later. Its designed layout is not part of this source; the report is shipped in
    /// its plainest form and gets its data source from the report information that creates it.
    /// </summary>
    public class EndUserSubReportUsers : Telerik.Reporting.Report
    {
    }
}
