namespace Selsatia.Sollemex.Modules.KNXDataPoint.Reports
{
    /// <summary>
    /// The KNX data point report (its designer layout is not in the sources; plainest form: the report
    /// KnxDatapointReportService fills with the KNX data points of the devices).
    /// </summary>
    public class KnxDatapointReport : Telerik.Reporting.Report
    {
        public KnxDatapointReport()
        {
            this.Name = "KnxDatapointReport";
            this.DocumentName = "KnxDatapointReport";
        }
    }
}
