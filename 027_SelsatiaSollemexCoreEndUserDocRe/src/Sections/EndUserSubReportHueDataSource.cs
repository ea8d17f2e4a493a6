namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    //Must not be internal for Telerik report access
    /// <summary>
    /// Data of the Hue section; no factory of this program fills it.
    /// </summary>
    public class EndUserSubReportHueDataSource : EndUserSubReportDataSourceBase
    {
    }
}
