/*
 * Holds one timers-report row: the device, entity and logical names plus the report settings for
 * it. HasData and HasTimersData are true only when Settings holds at least one entry.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    public class DeviceTimersReportDataSource
    {
        public string DeviceName { get; set; }

        public string EntityName { get; set; }

        public string LogicalName { get; set; }

        public bool IsGrey { get; set; } = true;

        public bool HasData => this.HasTimersData;

        public bool HasTimersData => this.Settings != null && this.Settings.Any();

        public IList<IGenericReportSource> Settings { get; } = new List<IGenericReportSource>();
    }
}
