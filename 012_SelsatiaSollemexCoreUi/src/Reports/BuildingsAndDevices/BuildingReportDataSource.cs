namespace Selsatia.Sollemex.Core.Ui.Reports.BuildingsAndDevices
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.Core.Contracts.Reports;

    /// <summary>
    /// One location chapter of the buildings-and-devices report: its numbered name, its zones and
    /// the devices, functions, alarm components and components placed in it.
    /// </summary>
    public class BuildingReportDataSource
    {
        public string BuildingName { get; set; }

        public string Zones { get; set; }

        public IList<IGenericReportSource> Devices { get; } = new List<IGenericReportSource>();

        public IList<IGenericReportSource> Functions { get; } = new List<IGenericReportSource>();

        public IList<IGenericReportSource> AlarmComponents { get; } = new List<IGenericReportSource>();

        public IList<IGenericReportSource> Components { get; } = new List<IGenericReportSource>();
    }
}
