namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    /// <summary>
    /// The report definition of the AppIntro section: the app introduction with the administrator's
    /// login name. Its designed layout is not part of this source; the report is shipped in its
    /// plainest form and gets its data source from the report information that creates it.
    /// </summary>
    public class EndUserSubReportAppIntro : Telerik.Reporting.Report
    {
    }
}
