/*
 * Builds the rows of a timer report from stored timers. For each timer it looks up the device and
 * the channel through a repository service resolved from the Autofac container. It then turns the
 * start, recurrence and end settings into text using lookup tables keyed by runtime type. Timers
 * whose device or channel cannot be found are logged and skipped. A timer with several data points
 * produces one full row followed by rows that carry only a data point's name and value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Sollemex.GdsChannels.Common;
using Sollemex.GdsChannels.Timer.Models;
using Sollemex.GdsChannels.Timer.Reports;
using log4net;
using Microsoft.Practices.ServiceLocation;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using INamedEntity = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.INamedEntity;

// ReSharper disable once CheckNamespace
namespace Sollemex.GdsChannels.Timer.Reports
{
    /// <inheritdoc />
    public class TimersReportDataSource : ITimersReportDataSource
    {
        #region Constants
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(TimersReportDataSource));

        /// <summary>
        /// Maps the exact runtime type of a timer's time-of-day to its start-time formatter. The
        /// lookup uses GetType(), so a subclass or an unlisted type makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<Type, Func<ITimeOfDay, string>> TimerTypes = new Dictionary<Type, Func<ITimeOfDay, string>>
        {
            { typeof (FixedTimeOfDay), i => ReceiveFixedStartTime((FixedTimeOfDay) i) },
            { typeof (AllTimeOfDay), i => ReceiveAllStartTime((AllTimeOfDay) i) },
            { typeof (BoundedTimeOfDay), i => ReceiveBoundedStartTime((BoundedTimeOfDay) i) },
            { typeof (DawnTillDuskTimeOfDay), i => ReceiveDawnStartTime((DawnTillDuskTimeOfDay) i) },
            { typeof (DuskTillDawnTimeOfDay), i => ReceiveDuskStartTime((DuskTillDawnTimeOfDay) i) }
        };

        /// <summary>
        /// Each recurrence formatter yields two strings: a label and a detail, which may be null.
        /// Dispatch uses the same exact-type rule as TimerTypes.
        /// </summary>
        private static readonly Dictionary<Type, Func<ITimeInterval, IEnumerable<string>>> Repetitions = new Dictionary<Type, Func<ITimeInterval, IEnumerable<string>>>
        {
            { typeof (OnceTimeInterval), i => ReceiveOnceRecurrence((OnceTimeInterval) i) },
            { typeof (DailyTimeInterval), i => ReceiveDailyRecurrence((DailyTimeInterval) i) },
            { typeof (WeeklyTimeInterval), i => ReceiveWeeklyRecurrence((WeeklyTimeInterval) i) },
            { typeof (MonthlyTimeInterval), i => ReceiveMonthlyRecurrence((MonthlyTimeInterval) i) },
            { typeof (YearlyTimeInterval), i => ReceiveYearlyRecurrence((YearlyTimeInterval) i) }
        };

        /// <summary>
        /// Each ending formatter yields two strings: a label or end date, then a count, a time or
        /// null.
        /// </summary>
        private static readonly Dictionary<Type, Func<ITimerValidity, IEnumerable<string>>> Endings = new Dictionary<Type, Func<ITimerValidity, IEnumerable<string>>>
        {
            { typeof (CountedTimerValidity), i => ReceiveCountedEnd((CountedTimerValidity) i) },
            { typeof (TimeSpanTimerValidity), i => ReceiveFixedEnd((TimeSpanTimerValidity) i) },
            { typeof (OpenEndTimerValidity), i => ReceiveNoEnd((OpenEndTimerValidity) i) }
        };
        #endregion Constants

        private readonly IComponentContext componentContext;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimersReportDataSource"/> class.
        /// </summary>
        public TimersReportDataSource()
        {
            // Resolved once at construction, so ServiceLocator.Current must already be configured
            // when an instance is created.
            componentContext = ServiceLocator.Current.GetInstance<IComponentContext>();
        }

        #region Properties implementation of ITimersReportDataSource

        /// <inheritdoc />
        public string ReportHeader { get { return Properties.Resources.TimerReportHeader; } }

        /// <inheritdoc />
        public string Bookmark { get { return ReportHeader; } }

        /// <inheritdoc />
        public string TimerNameHeader { get { return Properties.Resources.TimerReportTimerNameHeader; } }

        /// <inheritdoc />
        public string DeviceNameHeader { get { return Properties.Resources.TimerReportDeviceNameHeader; } }

        /// <inheritdoc />
        public string ChannelNameHeader { get { return Properties.Resources.TimerReportChannelNameHeader; } }

        /// <inheritdoc />
        public string StartTimeHeader { get { return Properties.Resources.TimerReportStartTimeHeader; } }

        /// <inheritdoc />
        public string RecurrenceHeader { get { return Properties.Resources.TimerReportRecurrenceHeader; } }

        /// <inheritdoc />
        public string EndTimeHeader { get { return Properties.Resources.TimerReportEndTimeHeader; } }

        /// <inheritdoc />
        public string DataPointNameHeader { get { return Properties.Resources.TimerReportDataPointNameHeader; } }

        /// <inheritdoc />
        public string DataPointValueHeader { get { return Properties.Resources.TimerReportDataPointValueHeader; } }

        /// <inheritdoc />
        public IEnumerable<TimerReportRow> TimerInformation
        {
            get
            {
                // Because this getter is an iterator, the service is resolved only when
                // enumeration starts. It is disposed when enumeration finishes or the enumerator
                // is disposed, and each new enumeration resolves a fresh one.
                using (var gdsChannelRepositoryService = componentContext.Resolve<IGdsChannelRepositoryService>())
                {
                    var timers = gdsChannelRepositoryService.RetrieveTimers();

                    foreach (var model in timers)
                    {
                        // The device list is fetched again for every timer. SingleOrDefault throws
                        // InvalidOperationException if two devices share the id.
                        var device = gdsChannelRepositoryService.RetrieveDeviceModels().SingleOrDefault(d => ((IServiceObject)d).Id.Id.Equals(model.DeviceId));
                        if (device == null)
                        {
                            Log.Warn($"Reporting: Illegal device '{model.DeviceId}' in timer '{model.Id}'");
                            continue;
                        }
                        // The channel is searched only among the timer channels of the matched
                        // device, by its identifier.
                        var channel = gdsChannelRepositoryService.GetTimerChannels(device)
                            .SingleOrDefault(c => c.Id.Id.Equals(model.ChannelIdentifier));
                        if (channel == null)
                        {
                            Log.Warn($"Reporting: Illegal channel '{model.ChannelIdentifier}' in timer '{model.Id}'");
                            continue;
                        }
                        // The data points are materialized so that the first one and the rest come
                        // from one enumeration. With no data points, FirstOrDefault gives null and
                        // both helpers return null, so the full row has empty data-point cells.
                        var dataPoints = model.DataPoints.ToList();
                        yield return new TimerReportRow(model.Name,
                            ((INamedEntity)device).EntityName,
                            channel.EntityName,
                            ReceiveStartTime(model),
                            ReceiveRecurrence(model.Recurrence),
                            ReceiveEndPoint(model.Validity),
                            ReceiveDataPointName(dataPoints.FirstOrDefault()),
                            ReceiveDataPointValue(dataPoints.FirstOrDefault())
                        );
                        // Example: a timer with three data points yields one full row holding the
                        // first, then two rows holding only the second and third.
                        foreach (var dataPoint in dataPoints.Skip(1))
                        {
                            yield return new TimerReportRow(
                              ReceiveDataPointName(dataPoint),
                              ReceiveDataPointValue(dataPoint));
                        }
                    }
                }
            }
        }

        private static string ReceiveDataPointName(DataPointValueModel dataPoint)
        {
            // The null-conditional guards only a missing data point. A null DataPoint or Object
            // inside a present one would still throw.
            return dataPoint?.DataPoint.Object.EntityName;
        }

        private static string ReceiveDataPointValue(DataPointValueModel dataPoint)
        {
            return dataPoint?.Value;
        }

        private static IEnumerable<string> ReceiveStartTime(TimerModel timerModel)
        {
            // The start column is a pair: the validity begin date first, then the time-of-day text
            // chosen by type.
            yield return timerModel.Validity.BeginDate.ToDateString();
            yield return TimerTypes[timerModel.TimerType.GetType()](timerModel.TimerType);
        }

        private static string ReceiveFixedStartTime(FixedTimeOfDay timerType)
        {
            return timerType.Time.ToTimeString(CultureInfo.CurrentUICulture);
        }

        private static string ReceiveAllStartTime(AllTimeOfDay timerType)
        {
            // All-day timers have no start time, so the second entry of the start pair is empty.
            return string.Empty;
        }

        private static string ReceiveBoundedStartTime(BoundedTimeOfDay timerType)
        {
            return timerType.StartTime.ToTimeString(CultureInfo.CurrentUICulture);
        }

        private static string ReceiveDawnStartTime(DawnTillDuskTimeOfDay timerType)
        {
            return Properties.Resources.TimerReportStartTimeDawn;
        }

        private static string ReceiveDuskStartTime(DuskTillDawnTimeOfDay timerType)
        {
            return Properties.Resources.TimerReportStartTimeDusk;
        }

        /// <summary>
        /// Picks the recurrence formatter by the interval's exact runtime type. An unmapped type
        /// throws KeyNotFoundException.
        /// </summary>
        private static IEnumerable<string> ReceiveRecurrence(ITimeInterval timeInterval) => Repetitions[timeInterval.GetType()].Invoke(timeInterval);

        private static IEnumerable<string> ReceiveOnceRecurrence(OnceTimeInterval timeInterval)
        {
            yield return Properties.Resources.TimerReportOnce;
            // The null keeps the two-entry shape that every recurrence formatter follows.
            yield return null;
        }

        private static IEnumerable<string> ReceiveDailyRecurrence(DailyTimeInterval timeInterval)
        {
            yield return Properties.Resources.TimerReportDaily;
            // "D" prints the period as plain integer digits; for example, a period of 2 gives "2".
            yield return timeInterval.DayPeriodic.ToString("D");
        }

        private static IEnumerable<string> ReceiveWeeklyRecurrence(WeeklyTimeInterval timeInterval)
        {
            // The week period is placed into the resource format string, and the detail entry
            // lists the active weekdays.
            yield return string.Format(Properties.Resources.TimerReportWeekly, timeInterval.WeekPeriodic);
            yield return ReceiveWeekDaysFromBoolArray(timeInterval.Weekdays);
        }

        private static IEnumerable<string> ReceiveMonthlyRecurrence(MonthlyTimeInterval timeInterval)
        {
            yield return string.Format(Properties.Resources.TimerReportMonthly, timeInterval.MonthPeriodic);
            // If exactly one weekday flag is set, the weekday suffix is used. Otherwise, with zero
            // or several flags, the day-of-month suffix is used. For example, only Tuesday set
            // gives the weekday text, while no flags with Day 15 gives the day text with "15".
            yield return !timeInterval.Weekdays.Count(d => d).Equals(1) ?
              // ReSharper disable once FormatStringProblem
              string.Format(Properties.Resources.TimerReportMonthlyDaySuffix, timeInterval.Day.ToString("D", CultureInfo.InvariantCulture)) :
              string.Format(Properties.Resources.TimerReportMonthlyWeekDaySuffix, ReceiveWeekDaysFromBoolArray(timeInterval.Weekdays));
        }

        private static IEnumerable<string> ReceiveYearlyRecurrence(YearlyTimeInterval timeInterval)
        {
            yield return Properties.Resources.TimerReportYearly;
            // The same one-weekday rule as the monthly case chooses between the weekday and the
            // day-of-month yearly text.
            yield return !timeInterval.Weekdays.Count(d => d).Equals(1) ?
              // ReSharper disable once FormatStringProblem
              string.Format(Properties.Resources.TimerReportYearlyDay, timeInterval.Day.ToString("D", CultureInfo.InvariantCulture)) :
              string.Format(Properties.Resources.TimerReportYearlyWeekDay, ReceiveWeekDaysFromBoolArray(timeInterval.Weekdays));
        }

        /// <summary>
        /// Picks the ending formatter by the validity's exact runtime type. An unmapped type throws
        /// KeyNotFoundException.
        /// </summary>
        private static IEnumerable<string> ReceiveEndPoint(ITimerValidity timerValidity) => Endings[timerValidity.GetType()].Invoke(timerValidity);

        private static IEnumerable<string> ReceiveCountedEnd(CountedTimerValidity timerValidity)
        {
            yield return Properties.Resources.TimerReportRepeated;
            // The occurrence count is formatted with the invariant culture, so the digits do not
            // depend on the user's locale.
            yield return timerValidity.Occurrences.ToString("D", CultureInfo.InvariantCulture);
        }

        private static IEnumerable<string> ReceiveFixedEnd(TimeSpanTimerValidity timerValidity)
        {
            // A fixed-end timer reports its end date paired with the literal time 23:59 on that
            // date.
            yield return timerValidity.EndDate.ToDateString();
            yield return "23:59";
        }

        private static IEnumerable<string> ReceiveNoEnd(OpenEndTimerValidity timerValidity)
        {
            yield return Properties.Resources.TimerReportUnlimited;
            // The null keeps the two-entry shape for an unlimited end.
            yield return null;
        }

        /// <summary>
        /// Index 0 is Monday through index 6 is Sunday. More than seven flags would throw
        /// IndexOutOfRangeException when names is indexed, and fewer simply leave the later days
        /// out.
        /// </summary>
        private static string ReceiveWeekDaysFromBoolArray(IEnumerable<bool> week)
        {
            var weekDays = string.Empty;
            var names = new[]{
                Properties.Resources.WeekDayAbbreviationMonday,    Properties.Resources.WeekDayAbbreviationTuesday,
                Properties.Resources.WeekDayAbbreviationWednesday, Properties.Resources.WeekDayAbbreviationThursday,
                Properties.Resources.WeekDayAbbreviationFriday,    Properties.Resources.WeekDayAbbreviationSaturday,
                Properties.Resources.WeekDayAbbreviationSunday
            };
            var timerIsActive = week.ToArray();

            // Each active day is appended as ", " plus its abbreviation. For example, flags false,
            // true, false, true, false, false, false build ", " + Tuesday + ", " + Thursday.
            for (var i = 0; i < timerIsActive.Length; ++i)
                if (timerIsActive[i]) weekDays += $", {names[i]}";

            // Removes the leading ", " so the example becomes the Tuesday and Thursday
            // abbreviations joined by ", ". When no flag is set, the empty string is returned
            // unchanged.
            return weekDays.Length > 2 ? weekDays.Substring(2) : weekDays;
        }
        #endregion Properties implementation of ITimersReportDataSource
    }
}
