/*
 * Turns stored timer settings into commissioning data for each device's timer channels.
 * GenerateDataAsync runs GenerateDeviceSpecificData for every device on a background task. For
 * each channel it either rewrites the channel from the matching TimerModel or resets a channel
 * that has no timer. Each timer's settings become an XML Timer element built by
 * CreateConfiguration. That method picks one serializer each for the time of day, the recurrence
 * and the validity from three dictionaries keyed by the model's exact runtime type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Infrastructure;
using Sollemex.GdsChannels.Common;
using Sollemex.GdsChannels.Timer.Models;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Sollemex.GdsChannels.Timer
{
    /// <summary>
    /// Provides the commissioning data of timer related GDS channels.
    /// </summary>
    public class TimerCommissioningPlugin : ICommissioningPlugIn
    {
        #region object serializers
        #region TimeType serializers
        /// <summary>
        /// Text written into the Type element of the TimerType section, one value per time-of-day
        /// model.
        /// </summary>
        private static class TimeTypeValues
        {
            public const string PointInTime = "pointInTime";
            public const string TimeRange = "timeRange";
            public const string AllDay = "allDay";
            public const string DawnTillDusk = "dawnTillDusk";
            public const string DuskTillDawn = "duskTillDawn";
        }

        /// <summary>
        /// Keyed by exact runtime type, so an ITimeOfDay type with no entry here makes the lookup
        /// in CreateConfiguration throw KeyNotFoundException. The lambdas read the static field C
        /// only when invoked, so C being declared further down does not leave it null here.
        /// </summary>
        private static readonly IDictionary<Type, Action<XElement, TimerModel>> TimeSerializers =
            new Dictionary<Type, Action<XElement, TimerModel>>
        {
            { typeof(AllTimeOfDay), (parent, timeOfDay) =>
                {
                    parent.Add(new XElement(C + Tags.Type, TimeTypeValues.AllDay));
                }
            },
            { typeof(BoundedTimeOfDay), (parent, model) =>
                {
                    // The cast matches the key this entry is stored under, because
                    // CreateConfiguration looks the entry up by timer.TimerType.GetType().
                    var timeOfDay = (BoundedTimeOfDay)model.TimerType;
                    parent.Add(new XElement(C + Tags.Type, TimeTypeValues.TimeRange));
                    parent.Add(new XElement(C + Tags.StartTime, ToXml(timeOfDay.StartTime)));
                    parent.Add(new XElement(C + Tags.EndTime, ToXml(timeOfDay.EndTime)));
                }
            },
            { typeof(DawnTillDuskTimeOfDay), (parent, model) =>
                {
                    parent.Add(new XElement(C + Tags.Type, TimeTypeValues.DawnTillDusk));
                }
            },
            { typeof(DuskTillDawnTimeOfDay), (parent, model) =>
                {
                    parent.Add(new XElement(C + Tags.Type, TimeTypeValues.DuskTillDawn));
                }
            },
            { typeof(FixedTimeOfDay), (parent, model) =>
                {
                    parent.Add(new XElement(C + Tags.Type, TimeTypeValues.PointInTime));
                    parent.Add(new XElement(C + Tags.Time, ToXml(((FixedTimeOfDay)model.TimerType).Time)));
                }
             }
        };
        #endregion
        #region Validity serializers
        private static class ValidityValues
        {
            public const string BeginEnd = "beginEnd";
            public const string Begin = "begin";
            public const string Occurrences = "occurrences";
        }

        /// <summary>
        /// CountedTimerValidity and TimeSpanTimerValidity derive from OpenEndTimerValidity but are
        /// looked up by exact type, so each needs its own entry. Otherwise a derived instance would
        /// not fall back to the base serializer.
        /// </summary>
        private static readonly IDictionary<Type, Action<XElement, TimerModel>> ValiditySerializers =
            new Dictionary<Type, Action<XElement, TimerModel>>
            {
                { typeof(OpenEndTimerValidity), (parent, model) =>
                    {
                        // An open-ended validity writes only its begin date.
                        parent.Add(new XElement(C + Tags.Type, ValidityValues.Begin));
                        parent.Add(new XElement(C + Tags.BeginDate,
                            ToXml(((OpenEndTimerValidity)model.Validity).BeginDate)));
                    }
                },
                { typeof(TimeSpanTimerValidity), (parent, model) =>
                    {
                        var validity = (TimeSpanTimerValidity)model.Validity;
                        parent.Add(new XElement(C + Tags.Type, ValidityValues.BeginEnd));
                        parent.Add(new XElement(C + Tags.BeginDate, ToXml(validity.BeginDate)));
                        parent.Add(new XElement(C + Tags.EndDate, ToXml(validity.EndDate)));
                    }
                },
                { typeof(CountedTimerValidity), (parent, model) =>
                    {
                        var validity = (CountedTimerValidity)model.Validity;

                        // The stored count is written unchanged unless the recurrence is periodic.
                        int occurrences = validity.Occurrences;
                        var inter = model.Recurrence as PeriodicTimeInterval;
                        if (inter != null)
                        {
                            // Adds how many whole periods fit between midnight and the begin time.
                            // For example, a begin date at 06:00 with a 2-hour interval adds
                            // floor(6/2) = 3, so Occurrences 5 becomes 8. A begin time of exactly
                            // midnight adds nothing.
                            occurrences += (int) Math.Floor((double)validity.BeginDate.TimeOfDay.Ticks /
                                inter.Interval.Ticks);
                        }

                        parent.Add(new XElement(C + Tags.Type, ValidityValues.Occurrences));
                        parent.Add(new XElement(C + Tags.BeginDate, ToXml(validity.BeginDate)));
                        parent.Add(new XElement(C + Tags.Occurrence, occurrences));
                    }
                }
            };
        #endregion
        #region TimeInterval serializers
        private static class RecurrenceValues
        {
            public const string Once = "once";
            public const string Periodic = "periodic";
            public const string Daily = "daily";
            public const string Weekly = "weekly";
            public const string Monthly = "monthly";
            public const string Yearly = "yearly";
        }

        /// <summary>
        /// Builds the Recurrence section. Each entry writes a Type value and then only the fields
        /// that kind of recurrence uses.
        /// </summary>
        private static readonly IDictionary<Type, Action<XElement, TimerModel>> IntervalSerializers =
            new Dictionary<Type, Action<XElement, TimerModel>>
        {
            { typeof(OnceTimeInterval), (parent, model) =>
                {
                    parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Once));
                    // A one-time recurrence serializes its date with the same date format as the
                    // validity dates.
                    parent.Add(new XElement(C + Tags.Date, ToXml(((OnceTimeInterval)model.Recurrence).Date)));
                }
            },
            { typeof(PeriodicTimeInterval), (parent, model) =>
                {
                    parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Periodic));
                    parent.Add(new XElement(C + Tags.TimePeriodic,
                        ToXml(((PeriodicTimeInterval)model.Recurrence).Interval)));
                }
            },
            { typeof(DailyTimeInterval), (parent, model) =>
                {
                    var interval = (DailyTimeInterval)model.Recurrence;
                    parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Daily));
                    // A day period of zero or less is left out, so no DayPeriodic element is
                    // written for it.
                    if (interval.DayPeriodic > 0) 
                    {
                        parent.Add(new XElement(C + Tags.DayPeriodic, interval.DayPeriodic));
                    }
                    // The WeekDays element is written only when at least one day is excluded. A
                    // week with every flag true produces no element.
                    if (interval.Weekdays.Any(day => day == false)) 
                    {
                        parent.Add(new XElement(C + Tags.WeekDays, ToXml(interval.Weekdays)));
                    }
                }
            },
            { typeof(WeeklyTimeInterval), (parent, model) =>
                {
                    var interval = (WeeklyTimeInterval)model.Recurrence;
                    parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Weekly));
                    // As with daily recurrence, a non-positive week period is omitted.
                    if (interval.WeekPeriodic > 0) 
                    {
                        parent.Add(new XElement(C + Tags.WeekPeriodic, interval.WeekPeriodic));
                    }
                    // Unlike the daily, monthly and yearly cases, a weekly recurrence always
                    // writes its weekday mask, even when all days are set.
                    parent.Add(new XElement(C + Tags.WeekDays, ToXml(interval.Weekdays)));
                }
            },
            { typeof(MonthlyTimeInterval), (parent, model) =>
                {
                    var interval = (MonthlyTimeInterval)model.Recurrence;

                    parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Monthly));
                    // The day of month is always written. The month period and weekday mask follow
                    // only under the same conditions used for daily recurrence.
                    parent.Add(new XElement(C + Tags.Day, interval.Day));
                    if (interval.MonthPeriodic > 0) 
                    {
                        parent.Add(new XElement(C + Tags.MonthPeriodic, interval.MonthPeriodic));
                    }
                    if (interval.Weekdays.Any(day => day == false))
                    {
                        parent.Add(new XElement(C + Tags.WeekDays, ToXml(interval.Weekdays)));
                    }
                }
            },
            { typeof(YearlyTimeInterval), (parent, model) =>
                {
                    var interval = (YearlyTimeInterval)model.Recurrence;

                    parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Yearly));
                    // Day and month are always written together to pick the date in the year. The
                    // weekday mask is added only when some day is excluded.
                    parent.Add(new XElement(C + Tags.Day, interval.Day));
                    parent.Add(new XElement(C + Tags.Month, interval.Month));
                    if (interval.Weekdays.Any(day => day == false)) 
                    {
                        parent.Add(new XElement(C + Tags.WeekDays, ToXml(interval.Weekdays)));
                    }
                }
            }
        };
        #endregion


        #region Serialize helpers copied from gds

        /// <summary>
        /// Timer time spans and dates are formatted by GdsValueMapper, so the text here matches the
        /// format that class produces elsewhere.
        /// </summary>
        private static string ToXml(TimeSpan timeSpan)
        {
            return GdsValueMapper.SerializeTimerTimeSpan(timeSpan);
        }

        private static string ToXml(DateTime date)
        {
            return GdsValueMapper.SerializeDate(date);
        }

        /// <summary>
        /// Writes one character per flag, with index 0 as Monday. A set flag gives that day's
        /// letter from "MTWTFSS" and a clear flag gives '-'. For example,
        /// {true,false,true,false,false,false,false} yields "M-W----".
        /// </summary>
        private static string ToXml(bool[] weekdays)
        {
            var weekDaysString = new StringBuilder(7);

            for (var day = 0; day < weekdays.Length; day++)
            {
                weekDaysString.Append(weekdays[day] ? "MTWTFSS"[day] : '-');
            }

            return weekDaysString.ToString();
        }

        #endregion
        #endregion

        #region fields
        /// <summary>
        /// The repository factory opens one repository per device. The channel service supplies
        /// both the stored timers and the device's timer channels. The URN service turns data point
        /// objects into the references written to channels.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IGdsChannelRepositoryService gdsChannelRepositoryService;
        private readonly IDataPointUrnService dataPointUrnService;
        #endregion

        #region constructors
        public TimerCommissioningPlugin(IRepositoryFactory repositoryFactory,
            IGdsChannelRepositoryService gdsChannelRepositoryService, IDataPointUrnService dataPointUrnService)
        {
            this.repositoryFactory = repositoryFactory;
            this.gdsChannelRepositoryService = gdsChannelRepositoryService;
            this.dataPointUrnService = dataPointUrnService;
        }
        #endregion

        #region public methods
        /// <summary>
        /// The work runs inside a task started with Task.Factory.StartNew. The caller gets one
        /// GenerationResult per device. Two equal devices in the input would make Dictionary.Add
        /// throw, which faults the task.
        /// </summary>
        public Task<IDictionary<IDeviceModel, GenerationResult>> GenerateDataAsync(
            IEnumerable<IDeviceModel> devices)
        {
            return Task<IDictionary<IDeviceModel, GenerationResult>>.Factory.StartNew(
                () =>
                {
                    var map = new Dictionary<IDeviceModel, GenerationResult>();
                    devices.Foreach(device =>
                        {
                            GenerationResult generationResult = GenerateDeviceSpecificData(device);
                            map.Add(device, generationResult);
                        });

                    return map;
                });
        }
        #endregion
        /// <summary>
        /// Generates the timer related device commissioning data.
        /// </summary>
        /// <param name="device">The device.</param>
        private GenerationResult GenerateDeviceSpecificData(IDeviceModel device)
        {
            // The repository and the timer collection are disposed at the end of each device,
            // after SaveChanges.
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                // The full timer list is fetched again for every device and searched for each
                // channel.
                using (ModelCollection<TimerModel> timers = gdsChannelRepositoryService.RetrieveTimers())
                {
                    var channels = gdsChannelRepositoryService.GetTimerChannels(device).ToList();
                    foreach (IChannelModel channel in channels)
                    {
                        // A channel is matched to the first timer whose ChannelIdentifier equals
                        // the channel's Id.Id. Any later timer with the same identifier is
                        // ignored.
                        TimerModel timerSettings = timers.FirstOrDefault(t => t.ChannelIdentifier == channel.Id.Id);

                        if (timerSettings != null)
                        {
                            // update GDS channel data
                            channel.InputDataPoints.Clear();
                            // Both data point lists are emptied before rebuilding, so points from
                            // an earlier run do not remain. Only output data points are filled
                            // again.
                            channel.OutputDataPoints.Clear();

                            // Data point entries with a null Object are skipped, because the
                            // conversion and URN lookup below both need it.
                            foreach (var dataPointValueModel in timerSettings.DataPoints
                                .Where(m => m.DataPoint.Object != null))
                            {
                                // The stored value is first converted with the invariant culture.
                                // It is then serialized according to the data point's value type
                                // URN, so the text does not depend on the machine's locale.
                                var value = ((IDataPointInfo)dataPointValueModel.DataPoint.Object).Converter(
                                    dataPointValueModel.Value, System.Globalization.CultureInfo.InvariantCulture);

                                string serializedValue = GdsValueMapper.Serialize(
                                    ((IDataPointInfo)dataPointValueModel.DataPoint.Object).ValueTypeUrn,
                                    value);

                                channel.OutputDataPoints.Add(
                                    new DataPointReferenceWithValue
                                    {
                                        Urn = dataPointUrnService.GetUrn(dataPointValueModel.DataPoint.Object),
                                        Value = serializedValue,
                                    });
                            }

                            // The configuration is rebuilt from scratch on each run, and the
                            // channel's enabled flag is copied from the timer.
                            channel.Configuration = CreateConfiguration(timerSettings);
                            channel.Enabled = timerSettings.Enabled;

                            // Rebuilt channels are always updated, even when their content has not
                            // changed.
                            repository.Update(channel);
                        }
                        // cleanup old timer
                        else if (channel.InputDataPoints.Count > 0 || channel.OutputDataPoints.Count > 0 ||
                            (channel.Configuration != null && channel.Configuration.HasElements) ||
                            channel.Enabled)
                        {
                            // A channel without a timer is reset only when it still has data
                            // points, a configuration with child elements, or is enabled. Already
                            // empty channels are not updated again.
                            channel.InputDataPoints.Clear();
                            channel.OutputDataPoints.Clear();
                            channel.Configuration = null;
                            channel.Enabled = false;
                            repository.Update(channel);
                        }
                    }

                    // All channel updates for the device are saved together once the loop ends.
                    repository.SaveChanges("LogicEditorDeviceDataCreated", false,
                        new LocalizationElement(device.LogicalName, false));
                }
            }

            // The result always carries an empty list. Failures surface as exceptions rather than
            // entries in the result.
            return new GenerationResult(new List<Tuple<Uri, bool>>());
        }


        #region helper
        /// <summary>
        /// Every element name written by this class is placed in this configuration namespace.
        /// </summary>
        private static readonly XNamespace C = XmlNamespace.Configuration;

        /// <summary>
        /// Local element names used in the generated XML, combined with C when elements are
        /// created.
        /// </summary>
        private static class Tags
        {
            public const string Timer = "Timer";
            public const string Type = "Type";
            public const string TimerType = "TimerType";
            public const string Recurrence = "Recurrence";
            public const string ValidityNextTriggerTime = "ValidityNextTriggerTime";
            public const string TimePeriodic = "TimePeriodic";
            public const string Date = "Date";
            public const string Day = "Day";
            public const string Month = "Month";
            public const string StartTime = "StartTime";
            public const string EndTime = "EndTime";
            public const string Time = "Time";
            public const string BeginDate = "BeginDate";
            public const string EndDate = "EndDate";
            public const string Occurrence = "Occurrence";
            public const string WeekPeriodic = "WeekPeriodic";
            public const string MonthPeriodic = "MonthPeriodic";
            public const string DayPeriodic = "DayPeriodic";
            public const string WeekDays = "WeekDays";
        }

        /// <summary>
        /// Builds a Timer element that always contains Name and Enabled. The TimerType, Recurrence
        /// and ValidityNextTriggerTime sections are then appended in that order, each only when its
        /// model property is non-null. For example, a timer with a FixedTimeOfDay and no recurrence
        /// or validity produces Name, Enabled and a TimerType holding Type pointInTime and Time.
        /// </summary>
        private static XElement CreateConfiguration(TimerModel timer)
        {
            XElement config = new XElement(C + Tags.Timer, new XElement(C + "Name", timer.Name),
                new XElement(C + "Enabled", timer.Enabled));

            if (timer.TimerType != null)
            {
                XElement timeOfDay = new XElement(C + Tags.TimerType);
                // The serializer receives the whole TimerModel, not just the time of day. This is
                // needed because the counted validity serializer also reads the recurrence.
                TimeSerializers[timer.TimerType.GetType()].Invoke(timeOfDay, timer);
                config.Add(timeOfDay);
            }
            if (timer.Recurrence != null)
            {
                XElement recurrence = new XElement(C + Tags.Recurrence);
                IntervalSerializers[timer.Recurrence.GetType()].Invoke(recurrence, timer);
                config.Add(recurrence);
            }
            if (timer.Validity != null)
            {
                XElement validity = new XElement(C + Tags.ValidityNextTriggerTime);
                // Validity is serialized last. Its counted form depends on the recurrence's
                // periodic interval, but it reads that value straight from the model, so the order
                // of sections here does not change the result.
                ValiditySerializers[timer.Validity.GetType()].Invoke(validity, timer);
                config.Add(validity);
            }

            return config;
        }

        #endregion
    }
}
