/*
 * Turns one timer setting into the label/value rows shown in the timers report. CreateValues picks
 * a builder by the timer's selected type. Each builder starts with a row that names the type, then
 * adds rows for offsets, earliest/latest limits or fixed times as that type needs, and passes the
 * list to AddRandomTimerFunction, which may append one more row. Times and offsets share one
 * format, and any null time becomes a null or empty value text instead of an error.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
    public sealed class TimerTypeValuesService : ITimerTypeValuesService
    {
        /// <summary>
        /// Applied to a TimeSpan such as an offset, hh is the hours component with days dropped, so
        /// 1:30 becomes "01:30"; the colon is quoted because TimeSpan formats need literal
        /// characters escaped.
        /// </summary>
        private const string TimeFormat = "hh':'mm";

        private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

        public TimerTypeValuesService(IReportValueDataSourceFactory reportValueDataSourceFactory)
        {
            this.reportValueDataSourceFactory = reportValueDataSourceFactory;
        }

        /// <summary>
        /// Any type not handled here yields an empty list, so the timer adds no rows to the report.
        /// </summary>
        public IList<IReportValueDataSource> CreateValues(ITimerType timerType)
        {
            switch (timerType.SelectedType)
            {
                case TimerTypeEnum.AllDay:
                    return this.CreateAllDayType(timerType);
                case TimerTypeEnum.Dawn:
                    return this.CreateDawnType(timerType);
                case TimerTypeEnum.DawnTillDusk:
                    return this.CreateDawnTillDuskType(timerType);
                case TimerTypeEnum.Dusk:
                    return this.CreateDuskType(timerType);
                case TimerTypeEnum.DuskTillDawn:
                    return this.CreateDuskTillDawnType(timerType);
                case TimerTypeEnum.PointInTime:
                    return this.CreatePointInTimeType(timerType);
                case TimerTypeEnum.TimeRange:
                    return this.CreateTimeRangeType(timerType);
                default:
                    return new List<IReportValueDataSource>();
            }
        }

        /// <summary>
        /// The whole day needs no times, so this list holds only the type row plus the optional
        /// random row.
        /// </summary>
        private IList<IReportValueDataSource> CreateAllDayType(ITimerType timerType)
        {
            IList<IReportValueDataSource> dataSource = new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersType, ReportingResource.TimersTypeTimePeriod + " (" + ReportingResource.TimersTypeAllDay + ")", 0)
            };
            return this.AddRandomTimerFunction(timerType, dataSource);
        }

        private IList<IReportValueDataSource> CreateDawnType(ITimerType timerType)
        {
            IList<IReportValueDataSource> dataSource = new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersType, ReportingResource.TimersTypePointInTime + " (" + ReportingResource.TimersTypeDawn + ")", 0)
            };
            // Dawn is a single point, so only the start offset is shown, followed by the earliest
            // and latest limits; a null limit passes a null value text to the factory.
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeTimeOffset, this.FormatOffset(timerType.Offset, timerType.Direction), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeAtEarliest, timerType.AtEarliest?.ToString(TimeFormat), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeAtLatest, timerType.AtLatest?.ToString(TimeFormat), 0));
            return this.AddRandomTimerFunction(timerType, dataSource);
        }

        private IList<IReportValueDataSource> CreateDawnTillDuskType(ITimerType timerType)
        {
            IList<IReportValueDataSource> dataSource = new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersType, ReportingResource.TimersTypeTimePeriod + " (" + ReportingResource.TimersTypeFromDawnTillDusk + ")", 0)
            };
            // Sunrise-to-sunset periods show two offsets: the start uses Offset and Direction, the
            // end uses EndOffset and EndDirection.
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeTimeOffset, this.FormatOffset(timerType.Offset, timerType.Direction), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeEndTimeOffset, this.FormatOffset(timerType.EndOffset, timerType.EndDirection), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeAtEarliest, timerType.AtEarliest?.ToString(TimeFormat), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeAtLatest, timerType.AtLatest?.ToString(TimeFormat), 0));
            return this.AddRandomTimerFunction(timerType, dataSource);
        }

        private IList<IReportValueDataSource> CreateDuskType(ITimerType timerType)
        {
            IList<IReportValueDataSource> dataSource = new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersType, ReportingResource.TimersTypePointInTime + " (" + ReportingResource.TimersTypeDusk + ")", 0)
            };
            // Same rows as the dawn builder; only the type label differs.
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeTimeOffset, this.FormatOffset(timerType.Offset, timerType.Direction), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeAtEarliest, timerType.AtEarliest?.ToString(TimeFormat), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeAtLatest, timerType.AtLatest?.ToString(TimeFormat), 0));
            return this.AddRandomTimerFunction(timerType, dataSource);
        }

        private IList<IReportValueDataSource> CreateDuskTillDawnType(ITimerType timerType)
        {
            IList<IReportValueDataSource> dataSource = new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersType, ReportingResource.TimersTypeTimePeriod + " (" + ReportingResource.TimersTypeFromDuskTillDawn + ")", 0)
            };
            // Same rows as the sunrise-to-sunset builder, with the dusk-to-dawn label.
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeTimeOffset, this.FormatOffset(timerType.Offset, timerType.Direction), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeEndTimeOffset, this.FormatOffset(timerType.EndOffset, timerType.EndDirection), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeAtEarliest, timerType.AtEarliest?.ToString(TimeFormat), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeAtLatest, timerType.AtLatest?.ToString(TimeFormat), 0));
            return this.AddRandomTimerFunction(timerType, dataSource);
        }

        private IList<IReportValueDataSource> CreatePointInTimeType(ITimerType timerType)
        {
            IList<IReportValueDataSource> dataSource = new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersType, ReportingResource.TimersTypePointInTime, 0)
            };
            // A fixed point in time reads its value from Time.
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypePointInTimeAt, timerType.Time?.ToString(TimeFormat), 0));
            return this.AddRandomTimerFunction(timerType, dataSource);
        }

        private IList<IReportValueDataSource> CreateTimeRangeType(ITimerType timerType)
        {
            IList<IReportValueDataSource> dataSource = new List<IReportValueDataSource>
            {
                this.reportValueDataSourceFactory.Create(ReportingResource.TimersType, ReportingResource.TimersTypeTimePeriod, 0)
            };
            // A fixed range uses Time as its start and EndTime as its end.
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeFrom, timerType.Time?.ToString(TimeFormat), 0));
            dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.TimersTypeTo, timerType.EndTime?.ToString(TimeFormat), 0));
            return this.AddRandomTimerFunction(timerType, dataSource);
        }

        private string FormatOffset(TimeSpan? offset, TimerOffsetDirectionEnum? direction)
        {
            // Only Before picks the "before" text; a null direction falls through to the "after"
            // text.
            string directionText = direction == TimerOffsetDirectionEnum.Before
                ? ReportingResource.TimersTypeTimeOffsetBefore
                : ReportingResource.TimersTypeTimeOffsetAfter;
            // string.Concat treats a null as empty, so a null offset still yields the label and
            // direction text with a leading space; an offset of 0:45 with Before gives "00:45",
            // the display-time text, then the before text.
            return string.Concat(offset?.ToString(TimeFormat), " ", ReportingResource.TimersTypeDisplayTime, " ", directionText);
        }

        private IList<IReportValueDataSource> AddRandomTimerFunction(ITimerType timerType, IList<IReportValueDataSource> dataSource)
        {
            // The row is added only when the flag is set, so its value text is always the bool's
            // true text; the passed list is changed in place and returned.
            if (timerType.RandomTimeFunction)
            {
                dataSource.Add(this.reportValueDataSourceFactory.Create(ReportingResource.RandomTimerFunction, timerType.RandomTimeFunction.ToString(), 0));
            }

            return dataSource;
        }
    }
}
