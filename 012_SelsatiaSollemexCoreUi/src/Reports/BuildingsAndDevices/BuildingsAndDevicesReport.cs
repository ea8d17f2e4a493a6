namespace Selsatia.Sollemex.Core.Ui.Reports.BuildingsAndDevices
{
    /// <summary>
    /// The report definition of the buildings-and-devices chapter: one section per location with its zones, devices, functions and components.
    /// Its designed layout is not part of this source; the report is shipped in its plainest form and
    /// gets its data source from the report information that creates it.
    /// </summary>
    public class BuildingsAndDevicesReport : Telerik.Reporting.Report
    {
    }
}
