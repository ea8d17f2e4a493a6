namespace Selsatia.Sollemex.Core.EndUserDoc.Report
{
    /// <summary>
    /// The report definition of the end-user report's main section: the project name, into which the
    /// sections are added as subreports. Its designed layout is not part of this source; the report
    /// is shipped in its plainest form and gets its data source from the report information that
    /// creates it.
    /// </summary>
    public class EndUserReport : Telerik.Reporting.Report
    {
    }
}
