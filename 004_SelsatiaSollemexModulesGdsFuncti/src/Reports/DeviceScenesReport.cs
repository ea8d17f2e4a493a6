namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    /// <summary>
    /// The scenes report of the devices (its designer layout is not in the sources; plainest form: the report
    /// DeviceScenesReportService fills with the scenes' data, as DeviceTimersReport is for the timers).
    /// </summary>
    public class DeviceScenesReport : Telerik.Reporting.Report
    {
        public DeviceScenesReport()
        {
            this.Name = "DeviceScenesReport";
            this.DocumentName = "DeviceScenesReport";
        }
    }
}
