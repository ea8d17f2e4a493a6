/*
 * Report source contract that supplies seven column header strings and an enumerable of
 * TimerReportRow values for a timers report.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts.Reports;

namespace Sollemex.GdsChannels.Timer.Reports
{
    public interface ITimersReportDataSource : IReportSource
    {
        string TimerNameHeader { get; }
        string DeviceNameHeader { get; }
        string ChannelNameHeader { get; }
        string StartTimeHeader { get; }
        string RecurrenceHeader { get; }
        string EndTimeHeader { get; }
        string DataPointNameHeader { get; }


        IEnumerable<TimerReportRow> TimerInformation { get; }
    }
}
