namespace Selsatia.Sollemex.Core.EndUserDoc.Report.Sections
{
    //Must not be internal for Telerik report access
    /// <summary>
    /// Base of the data sources of the end-user report's sections.
    /// </summary>
    public abstract class EndUserSubReportDataSourceBase
    {
    }
}
