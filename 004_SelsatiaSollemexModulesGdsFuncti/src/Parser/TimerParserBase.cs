// ReSharper disable MemberInitializerValueIgnored

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Parser
{
    /// <summary>
    /// Turns timer, scene and scene data point settings into configuration XML and reads them back,
    /// merging parsed results into existing model collections. Each of the three timer parts (type,
    /// recurrence, validity) has two tables: a serializer table keyed by its enum, and a parser
    /// table keyed by the text of the Type element. The write and read for one kind therefore sit
    /// side by side. Subclasses call the protected Serialize and Parse methods. The private helpers
    /// and tables hold no per-instance state, so the only state changed is in the model and
    /// configuration objects passed in.
    /// </summary>
    public abstract class TimerParserBase : TypedChannelModelParser
    {
        /// <summary>
        /// Text written into and read from the Type element under TimerType. These strings are the
        /// keys of TimeParsers, so renaming one stops older XML of that kind from being read.
        /// </summary>
        private static class TimeTypeValues
        {
            public const string PointInTime = "pointInTime";
            public const string Dawn = "dawn";
            public const string Dusk = "dusk";
            public const string TimeRange = "timeRange";
            public const string AllDay = "allDay";
            public const string DawnTillDusk = "dawnTillDusk";
            public const string DuskTillDawn = "duskTillDawn";
        }

        /// <summary>
        /// Type element text for the Recurrence section, written by RecurrenceSerializers and used
        /// as lookup keys by RecurrenceParsers.
        /// </summary>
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
        /// Type element text for the Validity section. There are three strings for the four
        /// TimerValidityEnum cases handled here, because the End case is written as BeginEnd.
        /// </summary>
        private static class ValidityValues
        {
            public const string BeginEnd = "beginEnd";
            public const string Begin = "begin";
            public const string Occurrences = "occurrences";
        }

        /// <summary>
        /// Exact pattern DateFromXml requires, read with the invariant culture. Writing goes
        /// through GdsValueMapper.SerializeDate instead.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd";

        /// <summary>
        /// Every element this class writes or looks up is qualified with this namespace. Attributes
        /// such as Index and TriggerValue are unqualified. An element in another namespace is not
        /// found by the parsers.
        /// </summary>
        protected static readonly XNamespace Namespace = XmlNamespace.Configuration;

        /// <summary>
        /// Writes the children of a TimerType element for each TimerTypeEnum; the element names
        /// must match those read by the matching TimeParsers entry. SerializeTimerType looks
        /// entries up by indexer, so a SelectedType without an entry throws KeyNotFoundException.
        /// </summary>
        private static readonly IDictionary<TimerTypeEnum, Action<XElement, ITimerConfiguration>>
            TimeSerializers = new Dictionary<TimerTypeEnum, Action<XElement, ITimerConfiguration>>
            {
                {
                    TimerTypeEnum.PointInTime, (parent, timerConfig) =>
                    {
                        // PointInTime keeps its clock time in Type.Time, under the element name
                        // Time.
                        parent.Add(new XElement(Namespace + "Type", TimeTypeValues.PointInTime));
                        parent.Add(new XElement(Namespace + "Time", ToXml(timerConfig.Type.Time)));
                        parent.Add(new XElement(Namespace + "RandomTimeFunction",
                            timerConfig.Type.RandomTimeFunction));
                    }
                },
                {
                    TimerTypeEnum.Dusk, (parent, timerConfig) =>
                    {
                        parent.Add(new XElement(Namespace + "Type", TimeTypeValues.Dusk));
                        // Offset and Direction together place the event relative to the sun event;
                        // a null Direction is written as an empty string by ToXml.
                        parent.Add(new XElement(Namespace + "Offset", ToXml(timerConfig.Type.Offset)));
                        parent.Add(new XElement(Namespace + "Direction", ToXml(timerConfig.Type.Direction)));
                        parent.Add(new XElement(Namespace + "RandomTimeFunction",
                            timerConfig.Type.RandomTimeFunction));
                        // The optional bounds are written only when set, so on reading their
                        // absence maps back to null.
                        if (timerConfig.Type.AtEarliest.HasValue)
                            parent.Add(new XElement(Namespace + "AtEarliest", ToXml(timerConfig.Type.AtEarliest)));
                        if (timerConfig.Type.AtLatest.HasValue)
                            parent.Add(new XElement(Namespace + "AtLatest", ToXml(timerConfig.Type.AtLatest)));
                    }
                },
                {
                    TimerTypeEnum.Dawn, (parent, timerConfig) =>
                    {
                        parent.Add(new XElement(Namespace + "Type", TimeTypeValues.Dawn));
                        parent.Add(new XElement(Namespace + "Offset", ToXml(timerConfig.Type.Offset)));
                        parent.Add(new XElement(Namespace + "Direction", ToXml(timerConfig.Type.Direction)));
                        parent.Add(new XElement(Namespace + "RandomTimeFunction",
                            timerConfig.Type.RandomTimeFunction));
                        if (timerConfig.Type.AtEarliest.HasValue)
                            parent.Add(new XElement(Namespace + "AtEarliest", ToXml(timerConfig.Type.AtEarliest)));
                        if (timerConfig.Type.AtLatest.HasValue)
                            parent.Add(new XElement(Namespace + "AtLatest", ToXml(timerConfig.Type.AtLatest)));
                    }
                },
                {
                    TimerTypeEnum.TimeRange, (parent, timerConfig) =>
                    {
                        parent.Add(new XElement(Namespace + "Type", TimeTypeValues.TimeRange));
                        // Type.Time and Type.EndTime are written as StartTime and StopTime, and
                        // TimeParsers reads these names back into the same properties.
                        parent.Add(new XElement(Namespace + "StartTime", ToXml(timerConfig.Type.Time)));
                        parent.Add(new XElement(Namespace + "StopTime", ToXml(timerConfig.Type.EndTime)));
                        parent.Add(new XElement(Namespace + "RandomTimeFunction",
                            timerConfig.Type.RandomTimeFunction));
                    }
                },
                {
                    TimerTypeEnum.DawnTillDusk, (parent, timerConfig) =>
                    {
                        // DawnTillDusk and DuskTillDawn write the same set of elements and differ
                        // in the Type text.
                        parent.Add(new XElement(Namespace + "Type", TimeTypeValues.DawnTillDusk));
                        parent.Add(new XElement(Namespace + "Offset", ToXml(timerConfig.Type.Offset)));
                        parent.Add(new XElement(Namespace + "Direction", ToXml(timerConfig.Type.Direction)));
                        // The range types carry a second Offset/Direction pair that places the end
                        // of the range.
                        parent.Add(new XElement(Namespace + "EndOffset", ToXml(timerConfig.Type.EndOffset)));
                        parent.Add(new XElement(Namespace + "EndDirection", ToXml(timerConfig.Type.EndDirection)));
                        parent.Add(new XElement(Namespace + "RandomTimeFunction",
                            timerConfig.Type.RandomTimeFunction));
                        if (timerConfig.Type.AtEarliest.HasValue)
                            parent.Add(new XElement(Namespace + "AtEarliest", ToXml(timerConfig.Type.AtEarliest)));
                        if (timerConfig.Type.AtLatest.HasValue)
                            parent.Add(new XElement(Namespace + "AtLatest", ToXml(timerConfig.Type.AtLatest)));
                    }
                },
                {
                    TimerTypeEnum.DuskTillDawn, (parent, timerConfig) =>
                    {
                        parent.Add(new XElement(Namespace + "Type", TimeTypeValues.DuskTillDawn));
                        parent.Add(new XElement(Namespace + "Offset", ToXml(timerConfig.Type.Offset)));
                        parent.Add(new XElement(Namespace + "Direction", ToXml(timerConfig.Type.Direction)));
                        parent.Add(new XElement(Namespace + "EndOffset", ToXml(timerConfig.Type.EndOffset)));
                        parent.Add(new XElement(Namespace + "EndDirection", ToXml(timerConfig.Type.EndDirection)));
                        parent.Add(new XElement(Namespace + "RandomTimeFunction",
                            timerConfig.Type.RandomTimeFunction));
                        // Here the optional bounds come in the order AtLatest then AtEarliest. The
                        // parser looks them up by name, so the order does not affect reading.
                        if (timerConfig.Type.AtLatest.HasValue)
                            parent.Add(new XElement(Namespace + "AtLatest", ToXml(timerConfig.Type.AtLatest)));
                        if (timerConfig.Type.AtEarliest.HasValue)
                            parent.Add(new XElement(Namespace + "AtEarliest", ToXml(timerConfig.Type.AtEarliest)));
                    }
                },
                {
                    TimerTypeEnum.AllDay, (parent, timerConfig) =>
                    {
                        // AllDay has no time values; only the random flag is written.
                        parent.Add(new XElement(Namespace + "Type", TimeTypeValues.AllDay));
                        parent.Add(new XElement(Namespace + "RandomTimeFunction",
                            timerConfig.Type.RandomTimeFunction));
                    }
                }
            };

        /// <summary>
        /// Inverse of TimeSerializers, keyed by the Type element text; each entry builds a fresh
        /// TimerType from the children of the TimerType element. Required children such as Time,
        /// Offset or Direction are read without a null check, so a missing one throws when its
        /// Value is read. A missing RandomTimeFunction reads as false, and a missing AtEarliest or
        /// AtLatest reads as null.
        /// </summary>
        private static readonly IDictionary<string, Func<XElement, ITimerType>> TimeParsers =
            new Dictionary<string, Func<XElement, ITimerType>>
            {
                {
                    TimeTypeValues.PointInTime, xml => new TimerType
                    {
                        SelectedType = TimerTypeEnum.PointInTime,
                        Time = TimeFromXml(xml.Element(Namespace + "Time")),
                        RandomTimeFunction = BoolFromXml(xml.Element(Namespace + "RandomTimeFunction"))
                    }
                },
                {
                    TimeTypeValues.Dawn, xml => new TimerType
                    {
                        SelectedType = TimerTypeEnum.Dawn,
                        Offset = TimeFromXml(xml.Element(Namespace + "Offset")),
                        Direction = DirectionFromXml(xml.Element(Namespace + "Direction")),
                        RandomTimeFunction = BoolFromXml(xml.Element(Namespace + "RandomTimeFunction")),
                        AtEarliest = xml.Element(Namespace + "AtEarliest") != null
                            ? TimeFromXml(xml.Element(Namespace + "AtEarliest"))
                            : null,
                        AtLatest = xml.Element(Namespace + "AtLatest") != null
                            ? TimeFromXml(xml.Element(Namespace + "AtLatest"))
                            : null
                    }
                },
                {
                    TimeTypeValues.Dusk, xml => new TimerType
                    {
                        SelectedType = TimerTypeEnum.Dusk,
                        Offset = TimeFromXml(xml.Element(Namespace + "Offset")),
                        Direction = DirectionFromXml(xml.Element(Namespace + "Direction")),
                        RandomTimeFunction = BoolFromXml(xml.Element(Namespace + "RandomTimeFunction")),
                        AtEarliest = xml.Element(Namespace + "AtEarliest") != null
                            ? TimeFromXml(xml.Element(Namespace + "AtEarliest"))
                            : null,
                        AtLatest = xml.Element(Namespace + "AtLatest") != null
                            ? TimeFromXml(xml.Element(Namespace + "AtLatest"))
                            : null
                    }
                },
                {
                    TimeTypeValues.TimeRange, xml => new TimerType
                    {
                        SelectedType = TimerTypeEnum.TimeRange,
                        Time = TimeFromXml(xml.Element(Namespace + "StartTime")),
                        EndTime = TimeFromXml(xml.Element(Namespace + "StopTime")),
                        RandomTimeFunction = BoolFromXml(xml.Element(Namespace + "RandomTimeFunction"))
                    }
                },
                {
                    TimeTypeValues.DawnTillDusk, xml => new TimerType
                    {
                        SelectedType = TimerTypeEnum.DawnTillDusk,
                        Offset = TimeFromXml(xml.Element(Namespace + "Offset")),
                        Direction = DirectionFromXml(xml.Element(Namespace + "Direction")),
                        EndOffset = TimeFromXml(xml.Element(Namespace + "EndOffset")),
                        EndDirection = DirectionFromXml(xml.Element(Namespace + "EndDirection")),
                        RandomTimeFunction = BoolFromXml(xml.Element(Namespace + "RandomTimeFunction")),
                        AtEarliest = xml.Element(Namespace + "AtEarliest") != null
                            ? TimeFromXml(xml.Element(Namespace + "AtEarliest"))
                            : null,
                        AtLatest = xml.Element(Namespace + "AtLatest") != null
                            ? TimeFromXml(xml.Element(Namespace + "AtLatest"))
                            : null
                    }
                },
                {
                    TimeTypeValues.DuskTillDawn, xml => new TimerType
                    {
                        SelectedType = TimerTypeEnum.DuskTillDawn,
                        Offset = TimeFromXml(xml.Element(Namespace + "Offset")),
                        Direction = DirectionFromXml(xml.Element(Namespace + "Direction")),
                        EndOffset = TimeFromXml(xml.Element(Namespace + "EndOffset")),
                        EndDirection = DirectionFromXml(xml.Element(Namespace + "EndDirection")),
                        RandomTimeFunction = BoolFromXml(xml.Element(Namespace + "RandomTimeFunction")),
                        AtEarliest = xml.Element(Namespace + "AtEarliest") != null
                            ? TimeFromXml(xml.Element(Namespace + "AtEarliest"))
                            : null,
                        AtLatest = xml.Element(Namespace + "AtLatest") != null
                            ? TimeFromXml(xml.Element(Namespace + "AtLatest"))
                            : null
                    }
                },
                {
                    TimeTypeValues.AllDay, xml => new TimerType
                    {
                        SelectedType = TimerTypeEnum.AllDay,
                        RandomTimeFunction = BoolFromXml(xml.Element(Namespace + "RandomTimeFunction"))
                    }
                }
            };

        /// <summary>
        /// Writes the children of the Recurrence element for each TimerRecurrenceEnum; Day, Week,
        /// Month and Year map to the strings daily, weekly, monthly and yearly. Nullable counts and
        /// day masks are left out when unset, except in the Week case, which always writes
        /// WeekDays.
        /// </summary>
        private static readonly IDictionary<TimerRecurrenceEnum, Action<XElement, ITimerConfiguration>>
            RecurrenceSerializers = new Dictionary<TimerRecurrenceEnum, Action<XElement, ITimerConfiguration>>
            {
                {
                    TimerRecurrenceEnum.Once, (parent, model) =>
                    {
                        parent.Add(new XElement(Namespace + "Type", RecurrenceValues.Once));
                        // Once needs only a date; a null Date becomes an empty element through
                        // ToXml.
                        parent.Add(new XElement(Namespace + "Date", ToXml(model.Recurrence.Date)));
                    }
                },
                {
                    TimerRecurrenceEnum.Periodic, (parent, model) =>
                    {
                        parent.Add(new XElement(Namespace + "Type", RecurrenceValues.Periodic));
                        // Periodic keeps its interval as a time span, under the element name
                        // TimePeriodic.
                        parent.Add(new XElement(Namespace + "TimePeriodic", ToXml(model.Recurrence.Interval)));
                    }
                },
                {
                    TimerRecurrenceEnum.Day, (parent, model) =>
                    {
                        parent.Add(new XElement(Namespace + "Type", RecurrenceValues.Daily));
                        // DayPeriodic is written as the raw int, which IntFromXml parses back with
                        // int.Parse.
                        if (model.Recurrence.DayPeriodic.HasValue)
                            parent.Add(new XElement(Namespace + "DayPeriodic", model.Recurrence.DayPeriodic));
                        if (model.Recurrence.WeekDays != null)
                            parent.Add(new XElement(Namespace + "WeekDays", ToXml(model.Recurrence.WeekDays)));
                    }
                },
                {
                    TimerRecurrenceEnum.Week, (parent, model) =>
                    {
                        // Weekly writes WeekDays without a presence check, and its parser reads
                        // WeekDays the same way.
                        parent.Add(new XElement(Namespace + "Type", RecurrenceValues.Weekly));
                        parent.Add(new XElement(Namespace + "WeekDays", ToXml(model.Recurrence.WeekDays)));
                        if (model.Recurrence.WeekPeriodic.HasValue)
                            parent.Add(new XElement(Namespace + "WeekPeriodic", model.Recurrence.WeekPeriodic));
                    }
                },
                {
                    TimerRecurrenceEnum.Month, (parent, model) =>
                    {
                        parent.Add(new XElement(Namespace + "Type", RecurrenceValues.Monthly));
                        // Day is written unconditionally, and the parser requires it for monthly
                        // recurrences.
                        parent.Add(new XElement(Namespace + "Day", model.Recurrence.Day));
                        if (model.Recurrence.MonthPeriodic.HasValue)
                            parent.Add(new XElement(Namespace + "MonthPeriodic", model.Recurrence.MonthPeriodic));
                        if (model.Recurrence.WeekDays != null)
                            parent.Add(new XElement(Namespace + "WeekDays", ToXml(model.Recurrence.WeekDays)));
                    }
                },
                {
                    TimerRecurrenceEnum.Year, (parent, model) =>
                    {
                        // Yearly needs both Day and Month; both are written as raw ints and both
                        // are required by the parser.
                        parent.Add(new XElement(Namespace + "Type", RecurrenceValues.Yearly));
                        parent.Add(new XElement(Namespace + "Day", model.Recurrence.Day));
                        parent.Add(new XElement(Namespace + "Month", model.Recurrence.Month));
                        if (model.Recurrence.WeekDays != null)
                            parent.Add(new XElement(Namespace + "WeekDays", ToXml(model.Recurrence.WeekDays)));
                    }
                }
            };

        /// <summary>
        /// Inverse of RecurrenceSerializers. Optional elements are checked for presence before
        /// reading, and required ones (Date, TimePeriodic, Day, Month) are read directly. A missing
        /// or unreadable Date yields DateTime.MinValue rather than an error. A missing or
        /// non-numeric Day or Month throws in IntFromXml.
        /// </summary>
        private static readonly IDictionary<string, Func<XElement, ITimerRecurrence>> RecurrenceParsers =
            new Dictionary<string, Func<XElement, ITimerRecurrence>>
            {
                {
                    RecurrenceValues.Once, xml => new TimerRecurrence
                    {
                        SelectedRecurrence = TimerRecurrenceEnum.Once,
                        Date = DateFromXml(xml.Element(Namespace + "Date"))
                    }
                },
                {
                    RecurrenceValues.Periodic, xml => new TimerRecurrence
                    {
                        SelectedRecurrence = TimerRecurrenceEnum.Periodic,
                        Interval = TimeFromXml(xml.Element(Namespace + "TimePeriodic"))
                    }
                },
                {
                    RecurrenceValues.Daily, xml => new TimerRecurrence
                    {
                        SelectedRecurrence = TimerRecurrenceEnum.Day,
                        DayPeriodic = xml.Element(Namespace + "DayPeriodic") != null
                            ? IntFromXml(xml.Element(Namespace + "DayPeriodic"))
                            : (int?) null,
                        WeekDays = xml.Element(Namespace + "WeekDays") != null
                            ? WeekDaysFromXml(xml.Element(Namespace + "WeekDays"))
                            : null
                    }
                },
                {
                    RecurrenceValues.Weekly, xml => new TimerRecurrence
                    {
                        SelectedRecurrence = TimerRecurrenceEnum.Week,
                        WeekDays = WeekDaysFromXml(xml.Element(Namespace + "WeekDays")),
                        WeekPeriodic = xml.Element(Namespace + "WeekPeriodic") != null
                            ? IntFromXml(xml.Element(Namespace + "WeekPeriodic"))
                            : (int?)null
                    }
                },
                {
                    RecurrenceValues.Monthly, xml => new TimerRecurrence
                    {
                        SelectedRecurrence = TimerRecurrenceEnum.Month,
                        Day = IntFromXml(xml.Element(Namespace + "Day")),
                        MonthPeriodic = xml.Element(Namespace + "MonthPeriodic") != null
                            ? IntFromXml(xml.Element(Namespace + "MonthPeriodic"))
                            : (int?) null,
                        WeekDays = xml.Element(Namespace + "WeekDays") != null
                            ? WeekDaysFromXml(xml.Element(Namespace + "WeekDays"))
                            : null
                    }
                },
                {
                    RecurrenceValues.Yearly, xml => new TimerRecurrence
                    {
                        SelectedRecurrence = TimerRecurrenceEnum.Year,
                        Day = IntFromXml(xml.Element(Namespace + "Day")),
                        Month = IntFromXml(xml.Element(Namespace + "Month")),
                        WeekDays = xml.Element(Namespace + "WeekDays") != null
                            ? WeekDaysFromXml(xml.Element(Namespace + "WeekDays"))
                            : null
                    }
                }
            };

        /// <summary>
        /// Writes the Validity children for each TimerValidityEnum. Only these four cases have
        /// entries; SerializeValidity throws KeyNotFoundException for any other value.
        /// </summary>
        private static readonly IDictionary<TimerValidityEnum, Action<XElement, ITimerConfiguration>>
            ValiditySerializers = new Dictionary<TimerValidityEnum, Action<XElement, ITimerConfiguration>>
            {
                {
                    TimerValidityEnum.Begin, (parent, model) =>
                    {
                        parent.Add(new XElement(Namespace + "Type", ValidityValues.Begin));
                        // Begin-only validity keeps just the start date, written through
                        // ToXml(DateTime?).
                        parent.Add(new XElement(Namespace + "BeginDate", ToXml(model.Validity.Begin)));
                    }
                },
                {
                    TimerValidityEnum.BeginToEnd, (parent, model) =>
                    {
                        // Both dates are written; a null one becomes an empty element.
                        parent.Add(new XElement(Namespace + "Type", ValidityValues.BeginEnd));
                        parent.Add(new XElement(Namespace + "BeginDate", ToXml(model.Validity.Begin)));
                        parent.Add(new XElement(Namespace + "EndDate", ToXml(model.Validity.End)));
                    }
                },
                {
                    TimerValidityEnum.End, (parent, model) =>
                    {
                        // End-only validity has no Type string of its own. It is written as
                        // beginEnd with the fixed BeginDate 1970-01-01, which the BeginEnd parser
                        // treats as a marker.
                        parent.Add(new XElement(Namespace + "Type", ValidityValues.BeginEnd));
                        parent.Add(new XElement(Namespace + "BeginDate", "1970-01-01"));
                        parent.Add(new XElement(Namespace + "EndDate", ToXml(model.Validity.End)));
                    }
                },
                {
                    TimerValidityEnum.Occurrences, (parent, model) =>
                    {
                        parent.Add(new XElement(Namespace + "Type", ValidityValues.Occurrences));
                        // The count is written as a raw int and read back with int.Parse.
                        parent.Add(new XElement(Namespace + "Occurrence", model.Validity.Occurrences));
                    }
                }
            };

        /// <summary>
        /// Inverse of ValiditySerializers, keyed by the Validity Type text.
        /// </summary>
        private static readonly IDictionary<string, Func<XElement, ITimerValidity>> ValidityParsers =
            new Dictionary<string, Func<XElement, ITimerValidity>>
            {
                {
                    ValidityValues.Begin, xml => new TimerValidity
                    {
                        SelectedValidity = TimerValidityEnum.Begin,
                        Begin = DateFromXml(xml.Element(Namespace + "BeginDate"))
                    }
                },
                {
                    ValidityValues.BeginEnd, xml =>
                    {
                        var timerValidity = new TimerValidity();
                        // DateFromXml yields DateTime.MinValue for a missing or malformed
                        // BeginDate. That differs from the marker, so such input takes the
                        // BeginToEnd branch with Begin set to MinValue. A real BeginToEnd period
                        // that starts on the marker day reads back as End.
                        var date = DateFromXml(xml.Element(Namespace + "BeginDate"));
                        // A BeginDate equal to 1970-01-01 is read back as the End validity, the
                        // form the End serializer writes, so an End-only period survives a round
                        // trip.
                        if (date.Equals(new DateTime(1970, 1, 1)))
                        {
                            timerValidity.SelectedValidity = TimerValidityEnum.End;
                            timerValidity.End = DateFromXml(xml.Element(Namespace + "EndDate"));
                        }
                        else
                        {
                            timerValidity.SelectedValidity = TimerValidityEnum.BeginToEnd;
                            timerValidity.Begin = date;
                            timerValidity.End = DateFromXml(xml.Element(Namespace + "EndDate"));
                        }

                        return timerValidity;
                    }
                },
                {
                    ValidityValues.Occurrences, xml => new TimerValidity
                    {
                        SelectedValidity = TimerValidityEnum.Occurrences,
                        Occurrences = IntFromXml(xml.Element(Namespace + "Occurrence"))
                    }
                }
            };

        /// <summary>
        /// Adds no state of its own; every dependency is passed straight to
        /// TypedChannelModelParser.
        /// </summary>
        protected TimerParserBase(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator,
            Func<IIdObject, IChannelInformation, IChannelModel> createChannelModel,
            IParameterModelsParser parameterModelsParser,
            Func<IParameterSetsModel> parameterSetsCreator, IParameterDependenciesFactory parameterDependenciesFactory)
            : base(xmlInterpreterCreator, xmlGenerator, createChannelModel, parameterModelsParser, parameterSetsCreator,
                parameterDependenciesFactory)
        {
        }

        /// <summary>
        /// Fixed schema identifier this parser supplies through the base class's TypeUrn.
        /// </summary>
        protected override string TypeUrn
        {
            get { return "de.selsatia.schema.channels.Timer"; }
        }

        /// <summary>
        /// Wraps one configuration in a list, so the single-timer case writes the same Timers
        /// wrapper as the list case.
        /// </summary>
        protected void SerializeTimerConfiguration(XElement parentNode, ITimerConfiguration timerConfiguration)
        {
            this.SerializeTimerConfigurations(parentNode, new List<ITimerConfiguration> { timerConfiguration });
        }

        /// <summary>
        /// Always appends one Timers element to parentNode, even when no timer qualifies, so a
        /// reader finds an empty list rather than no element.
        /// </summary>
        protected void SerializeTimerConfigurations(XElement parentNode,
            IEnumerable<ITimerConfiguration> timerConfigurations)
        {
            var timersXml = new XElement(Namespace + "Timers");
            // A timer whose Type, Recurrence and Validity are all null is skipped. Having any one
            // of them set is enough to write the whole Timer, with empty sections for the null
            // parts.
            foreach (var service in timerConfigurations)
                if (service.Type != null || service.Recurrence != null || service.Validity != null)
                    timersXml.Add(this.SerializeTimer(service));
            parentNode.Add(timersXml);
        }

        /// <summary>
        /// Passes timers where scene settings are expected. The language allows this only because
        /// ITimerConfiguration converts to ISceneSetting. The runtime type test in
        /// SerializeSceneConfigurationAndDataPoints then routes them to Timers.
        /// </summary>
        protected void SerializeTimerConfigurationAndDataPoints(XElement parentNode, IEnumerable<ITimerConfiguration> timerConfigurations,
            IEnumerable<ISceneDataPoint> sceneDataPoints)
        {

            this.SerializeSceneConfigurationAndDataPoints(parentNode, timerConfigurations, sceneDataPoints);
        }

        protected void SerializeSceneConfigurationAndDataPoints(XElement parentNode, IEnumerable<ISceneSetting> sceneConfigurations,
            IEnumerable<ISceneDataPoint> sceneDataPoints)
        {
            // Data points are written first, so SceneDataPoints precedes Timers or SceneSet in
            // parentNode.
            this.SerializeSceneDataPoints(parentNode, sceneDataPoints);
            // The test checks the runtime type of the sequence, not its items. A
            // List<ITimerConfiguration> passes, while a List<ISceneSetting> that holds only timers
            // fails and is written as scenes.
            if (sceneConfigurations is IEnumerable<ITimerConfiguration> timerConfigurations)
            {
                this.SerializeTimerConfigurations(parentNode, timerConfigurations);
                // Returning here keeps a timer sequence from also being written as a SceneSet.
                return;
            }
            this.SerializeSceneConfigurations(parentNode, sceneConfigurations);
        }

        /// <summary>
        /// Scenes share the Index and TriggerValue attribute layout of timers but have no type,
        /// recurrence or validity sections.
        /// </summary>
        private void SerializeSceneConfigurations(XElement parentNode, IEnumerable<ISceneSetting> sceneConfigurations)
        {
            var sceneConfigurationsXml = new XElement(Namespace + "SceneSet");
            foreach (var service in sceneConfigurations)
                sceneConfigurationsXml.Add(this.SerializeScene(service));
            parentNode.Add(sceneConfigurationsXml);
        }

        /// <summary>
        /// One SceneDataPoints element is always added, with one SceneDataPoint child per input
        /// item, in input order.
        /// </summary>
        private void SerializeSceneDataPoints(XElement parentNode, IEnumerable<ISceneDataPoint> sceneDataPoints)
        {
            var sceneDataPointsXml = new XElement(Namespace + "SceneDataPoints");
            foreach (var sceneDataPoint in sceneDataPoints) this.SerializeSceneDataPoint(sceneDataPointsXml, sceneDataPoint);
            parentNode.Add(sceneDataPointsXml);
        }

        /// <summary>
        /// Builds one Timer element: Name and Enabled children, Index and TriggerValue attributes,
        /// then the TimerType, Recurrence and Validity sections in that order. Each section element
        /// is present even when its part is null, in which case it is empty.
        /// </summary>
        private XElement SerializeTimer(ITimerConfiguration timerConfiguration)
        {
            var serviceNode = new XElement(Namespace + "Timer",
                new XElement(Namespace + "Name", timerConfiguration.Name),
                new XElement(Namespace + "Enabled", timerConfiguration.Enabled));

            serviceNode.Add(new XAttribute("Index", timerConfiguration.Index.ToString()));
            // A TriggerValue of 0 counts as unset and is replaced by Index on the caller's object
            // before writing, so this changes the input. For example, Index 3 with TriggerValue 0
            // writes TriggerValue="3" and leaves the configuration holding 3.
            if (timerConfiguration.TriggerValue == 0)
            {
                timerConfiguration.TriggerValue = timerConfiguration.Index;
            }
            serviceNode.Add(new XAttribute("TriggerValue", timerConfiguration.TriggerValue.ToString()));
            serviceNode.Add(this.SerializeTimerType(timerConfiguration));
            serviceNode.Add(this.SerializeRecurrence(timerConfiguration));
            serviceNode.Add(this.SerializeValidity(timerConfiguration));
            return serviceNode;
        }

        private XElement SerializeScene(ISceneSetting sceneConfiguration)
        {
            var sceneNode = new XElement(Namespace + "Scene",
                new XElement(Namespace + "Name", sceneConfiguration.Name),
                new XElement(Namespace + "Enabled", sceneConfiguration.Enabled));

            sceneNode.Add(new XAttribute("Index", sceneConfiguration.Index.ToString()));
            // Scenes have no TriggerValue of their own; the attribute always repeats Index.
            sceneNode.Add(new XAttribute("TriggerValue", sceneConfiguration.Index.ToString()));
            return sceneNode;
        }

        /// <summary>
        /// EntityId and Urn go into attributes and the per-scene settings into a nested Scenes
        /// element, the layout ParseSceneDataPoint expects.
        /// </summary>
        private void SerializeSceneDataPoint(XElement sceneDataPointsXml, ISceneDataPoint sceneDataPoint)
        {
            var sceneDataPointNode = new XElement(Namespace + "SceneDataPoint");
            sceneDataPointNode.Add(new XAttribute("EntityId", sceneDataPoint.EntityId));
            sceneDataPointNode.Add(new XAttribute("Urn", sceneDataPoint.Urn));
            this.SerializeSceneDataPointConfigurations(sceneDataPointNode, sceneDataPoint.SceneDataPointConfigurations);
            sceneDataPointsXml.Add(sceneDataPointNode);
        }

        private void SerializeSceneDataPointConfigurations(XElement sceneDataPointNode,
            IEnumerable<ISceneDataPointConfiguration> sceneDataPointConfigurations)
        {
            var scenesXml = new XElement(Namespace + "Scenes");
            foreach (var service in sceneDataPointConfigurations)
                scenesXml.Add(this.SerializeSceneDataPointConfiguration(service));
            sceneDataPointNode.Add(scenesXml);
        }

        private XElement SerializeSceneDataPointConfiguration(ISceneDataPointConfiguration sceneDataPointConfiguration)
        {
            var sceneNode = new XElement(Namespace + "Scene");
            // Index and Enabled are always written, because ParseSceneDataPointConfiguration
            // requires both.
            sceneNode.Add(new XAttribute("Index", sceneDataPointConfiguration.Index));
            sceneNode.Add(new XAttribute("Enabled", sceneDataPointConfiguration.Enabled));
            // The four value attributes are written only when not null, and the parser sets a
            // property only when its attribute is present. A null value therefore makes the round
            // trip as an absent attribute.
            if (sceneDataPointConfiguration.Value != null)
            {
                sceneNode.Add(new XAttribute("Value", sceneDataPointConfiguration.Value));
            }
            if (sceneDataPointConfiguration.Delay != null)
            {
                sceneNode.Add(new XAttribute("Delay", sceneDataPointConfiguration.Delay));
            }
            if (sceneDataPointConfiguration.ExitValue != null)
            {
                sceneNode.Add(new XAttribute("ExitValue", sceneDataPointConfiguration.ExitValue));
            }
            if (sceneDataPointConfiguration.ExitDelay != null)
            {
                sceneNode.Add(new XAttribute("ExitDelay", sceneDataPointConfiguration.ExitDelay));
            }
            return sceneNode;
        }

        private XElement SerializeTimerType(ITimerConfiguration timerConfiguration)
        {
            // With a null Type, the TimerType element is still returned, empty, so the Timer
            // layout stays fixed.
            var timeTypeNode = new XElement(Namespace + "TimerType");

            if (timerConfiguration.Type != null)
                TimeSerializers[timerConfiguration.Type.SelectedType](timeTypeNode, timerConfiguration);

            return timeTypeNode;
        }

        private XElement SerializeRecurrence(ITimerConfiguration timerConfiguration)
        {
            // As in SerializeTimerType, the Recurrence element is always returned and is filled
            // only when Recurrence is set.
            var recurrenceNode = new XElement(Namespace + "Recurrence");
            if (timerConfiguration.Recurrence != null)
                RecurrenceSerializers[timerConfiguration.Recurrence.SelectedRecurrence](recurrenceNode,
                    timerConfiguration);
            return recurrenceNode;
        }

        private XElement SerializeValidity(ITimerConfiguration timerConfiguration)
        {
            var validityNode = new XElement(Namespace + "Validity");

            if (timerConfiguration.Validity != null)
                ValiditySerializers[timerConfiguration.Validity.SelectedValidity](validityNode,
                    timerConfiguration);

            return validityNode;
        }

        /// <summary>
        /// Reverse of SerializeTimer; a null element gives an empty TimerConfiguration rather than
        /// null. A missing Enabled reads as false and a missing Index or TriggerValue as 0. A
        /// present but malformed value makes bool.Parse or int.Parse throw.
        /// </summary>
        private ITimerConfiguration ParseTimer(XElement timerElement)
        {
            var timerConfiguration = new TimerConfiguration();
            if (timerElement == null)
                return timerConfiguration;

            timerConfiguration.Name = timerElement.Element(Namespace + "Name")?.Value;
            timerConfiguration.Enabled = bool.Parse(timerElement.Element(Namespace + "Enabled")?.Value ?? "false");
            timerConfiguration.Index = int.Parse(timerElement.Attribute("Index")?.Value ?? "0");
            timerConfiguration.TriggerValue = int.Parse(timerElement.Attribute("TriggerValue")?.Value ?? "0");
            // Each section parser receives null when its element is absent and handles that case
            // itself.
            this.ParseTimerType(timerElement.Element(Namespace + "TimerType"), timerConfiguration);
            this.ParseRecurrence(timerElement.Element(Namespace + "Recurrence"), timerConfiguration);
            this.ParseValidity(timerElement.Element(Namespace + "Validity"), timerConfiguration);
            return timerConfiguration;
        }

        /// <summary>
        /// Null input gives an empty data point. Otherwise the Scenes child must exist, since
        /// ParseSceneDataPointConfigurations calls Elements on it.
        /// </summary>
        private ISceneDataPoint ParseSceneDataPoint(XElement sceneDataPointNode)
        {
            var sceneDataPoint = new SceneDataPoint();
            if (sceneDataPointNode == null)
                return sceneDataPoint;

            sceneDataPoint.EntityId = sceneDataPointNode.Attribute("EntityId")?.Value;
            sceneDataPoint.Urn = sceneDataPointNode.Attribute("Urn")?.Value;
            var scenesNode = sceneDataPointNode.Element(Namespace + "Scenes");
            // ToArray forces the lazy Select, so every scene is parsed before all are added in one
            // call.
            sceneDataPoint.SceneDataPointConfigurations
                .Add(this.ParseSceneDataPointConfigurations(scenesNode, sceneDataPoint.EntityId).ToArray());

            return sceneDataPoint;
        }

        private IEnumerable<ISceneDataPointConfiguration> ParseSceneDataPointConfigurations(XElement scenesNode,
            string sceneDataPointId) { 
            // Lazy: nothing is parsed until the result is enumerated. Each Scene child gets the
            // owning data point's EntityId as its parent id.
            return scenesNode.Elements(Namespace + "Scene").Select(sceneNodeXml =>
                this.ParseSceneDataPointConfiguration(sceneNodeXml, sceneDataPointId));

        }


        private ISceneDataPointConfiguration ParseSceneDataPointConfiguration(XElement sceneNode, string parentDataPointId)
        {
            // ParentEntityId is set before the null check, so even an empty result points at its
            // data point.
            var sceneConfiguration = new SceneDataPointConfiguration {ParentEntityId = parentDataPointId};

            if (sceneNode == null)
                return sceneConfiguration;

            // Index and Enabled must be present and valid. A missing attribute passes an empty
            // string to int.Parse or bool.Parse, which throws FormatException.
            sceneConfiguration.Index = int.Parse(sceneNode.Attribute("Index")?.Value ?? string.Empty);
            sceneConfiguration.Enabled = bool.Parse(sceneNode.Attribute("Enabled")?.Value ?? string.Empty);

            // Each optional attribute leaves its property at its default when absent, mirroring
            // SerializeSceneDataPointConfiguration.
            if (sceneNode.Attribute("Value") != null)
                sceneConfiguration.Value = sceneNode.Attribute("Value")?.Value;

            if (sceneNode.Attribute("Delay") != null)
                sceneConfiguration.Delay = sceneNode.Attribute("Delay")?.Value;

            if (sceneNode.Attribute("ExitValue") != null)
                sceneConfiguration.ExitValue = sceneNode.Attribute("ExitValue")?.Value;

            if (sceneNode.Attribute("ExitDelay") != null)
                sceneConfiguration.ExitDelay = sceneNode.Attribute("ExitDelay")?.Value;

            return sceneConfiguration;
        }

        /// <summary>
        /// Leaves Type untouched when the node is missing, has no Type child, or its text matches
        /// no TimeParsers key. The lookup is case sensitive, so "Dawn" is not found while "dawn"
        /// is.
        /// </summary>
        private void ParseTimerType(XElement typeNode, ITimerConfiguration timerConfiguration)
        {
            if (typeNode != null)
            {
                // The explicit string cast yields null for a missing Type child instead of
                // throwing, which the following check relies on.
                var type = (string)typeNode.Element(Namespace + "Type");
                if (type != null && TimeParsers.TryGetValue(type, out var parser))
                    timerConfiguration.Type = parser(typeNode);
            }
        }

        /// <summary>
        /// Unlike type and validity, recurrence is never left unset. A missing node, a missing Type
        /// or an unknown value all fall through to the default below.
        /// </summary>
        private void ParseRecurrence(XElement recurrenceNode, ITimerConfiguration timerConfiguration)
        {
            if (recurrenceNode != null)
            {
                var recurrenceType = (string)recurrenceNode.Element(Namespace + "Type");

                if (recurrenceType != null && RecurrenceParsers.TryGetValue(recurrenceType, out var parser))
                {
                    timerConfiguration.Recurrence = parser(recurrenceNode);
                    return;
                }
            }

            // The default is a one-off recurrence on the current local date, taken at parse time,
            // so the same XML parsed on different days yields different dates.
            timerConfiguration.Recurrence = new TimerRecurrence
                {SelectedRecurrence = TimerRecurrenceEnum.Once, Date = DateTime.Now.Date};
        }

        /// <summary>
        /// Leaves Validity untouched for missing or unknown input, like ParseTimerType.
        /// </summary>
        private void ParseValidity(XElement validityNode, ITimerConfiguration timerConfiguration)
        {
            if (validityNode != null)
            {
                var validityType = (string)validityNode.Element(Namespace + "Type");
                if (validityType != null && ValidityParsers.TryGetValue(validityType, out var parser))
                    timerConfiguration.Validity = parser(validityNode);
            }
        }

        /// <summary>
        /// Returns an empty collection for null input or when there is no Timers child. Timer
        /// children of every Timers element are collected in document order.
        /// </summary>
        private IObservableCollection<ITimerConfiguration> InternalParseTimerConfigurations(XElement configurationNode)
        {
            var timerConfigurations = new SelsatiaObservableCollection<ITimerConfiguration>();
            if (configurationNode == null)
                return timerConfigurations;

            var timerConfigurationsXml = configurationNode.Elements(Namespace + "Timers").ToArray();
            if (timerConfigurationsXml.IsEmpty())
                return timerConfigurations;
            foreach (var timerXml in timerConfigurationsXml.Elements(Namespace + "Timer").ToArray())
            {
                var configuration = this.ParseTimer(timerXml);
                if (configuration != null)
                    timerConfigurations.Add(configuration);
            }

            return timerConfigurations;
        }

        /// <summary>
        /// For single-timer models: copies the first parsed timer's values onto the model's
        /// existing TimerConfiguration object instead of replacing it. Further timers in the XML
        /// are ignored, and with none the model stays as it was.
        /// </summary>
        protected void ParseTimerConfiguration(ITimerModel model)
        {
            var externalTimerConfigurations = this.InternalParseTimerConfigurations(model.Configuration);
            var timerConfiguration = externalTimerConfigurations.FirstOrDefault();
            if (timerConfiguration != null)
            {
                model.TimerConfiguration.Enabled = timerConfiguration.Enabled;
                model.TimerConfiguration.Name = timerConfiguration.Name;
                model.TimerConfiguration.Index = timerConfiguration.Index;
                model.TimerConfiguration.TriggerValue = timerConfiguration.TriggerValue;
                model.TimerConfiguration.Recurrence = timerConfiguration.Recurrence;
                model.TimerConfiguration.Type = timerConfiguration.Type;
                model.TimerConfiguration.Validity = timerConfiguration.Validity;
            }
        }

        /// <summary>
        /// Merges parsed timers into model.TimerConfigurations by Index. Existing entries with a
        /// parsed Index are updated in place, new Indexes are appended, and entries whose Index no
        /// longer appears are removed. For example, with existing Indexes 1 and 2 and parsed
        /// Indexes 2 and 3, entry 2 is updated, 3 is added and 1 is removed.
        /// </summary>
        protected void ParseTimerConfigurations(ISwitchTimeModel model)
        {
            var serviceConfigurations = this.InternalParseTimerConfigurations(model.Configuration);

            foreach (var serviceConfiguration in serviceConfigurations)
                if (model.TimerConfigurations.Any(tc => tc.Index == serviceConfiguration.Index))
                {
                    // If several existing entries share an Index, only the first is updated. If
                    // the XML repeats an Index, later ones overwrite the same entry. Index itself
                    // is not copied since it already matches.
                    var matchingModelToSet = model.TimerConfigurations.First(tc => tc.Index == serviceConfiguration.Index);
                    matchingModelToSet.Enabled = serviceConfiguration.Enabled;
                    matchingModelToSet.Name = serviceConfiguration.Name;
                    matchingModelToSet.TriggerValue = serviceConfiguration.TriggerValue;
                    matchingModelToSet.Recurrence = serviceConfiguration.Recurrence;
                    matchingModelToSet.Type = serviceConfiguration.Type;
                    matchingModelToSet.Validity = serviceConfiguration.Validity;
                }
                else
                {
                    // The parsed object itself is added and becomes the model's entry.
                    model.TimerConfigurations.Add(serviceConfiguration);
                }

            // ToList takes a snapshot of the entries to drop before removing them, so the
            // collection is not changed while it is enumerated. Entries added in the loop carry
            // parsed Indexes and are never removed here.
            model.TimerConfigurations.Where(tc => serviceConfigurations.All(ttc => ttc.Index != tc.Index)).ToList()
                .ForEach(tc => model.TimerConfigurations.Remove(tc));
        }

        /// <summary>
        /// Same merge pattern as ParseTimerConfigurations, keyed by EntityId instead of Index. It
        /// runs over SceneDataPoint elements under every SceneDataPoints child of the given XML.
        /// </summary>
        protected void ParseSceneDataPoints(IDeferredEventingObservableCollection<ISceneDataPoint> targetSceneDataPointCollection, XElement xmlWithSceneSetModels)
        {
            var sceneDataPointsElements = xmlWithSceneSetModels.Elements(Namespace + "SceneDataPoints").Elements(Namespace + "SceneDataPoint");
            // ToList parses all data points once, because the list is enumerated again in the
            // removal step.
            var newServiceConfigurations = sceneDataPointsElements.Select(ParseSceneDataPoint).ToList();
            foreach (var sceneDataPointFromService in newServiceConfigurations)
            {
                var matchingExistingConfiguration =
                    targetSceneDataPointCollection.FirstOrDefault(existingSceneSet =>
                        existingSceneSet.EntityId == sceneDataPointFromService.EntityId);
                // A matched data point is updated in place, keeping its identity in the target
                // collection.
                if (matchingExistingConfiguration != null)
                    UpdateSceneDataPoint(matchingExistingConfiguration, sceneDataPointFromService);
                else
                    targetSceneDataPointCollection.Add(new[] { sceneDataPointFromService });
            }

            // Removes data points whose EntityId is absent from the parsed XML; if none was
            // parsed, the target collection ends up empty.
            targetSceneDataPointCollection.Where(sc => newServiceConfigurations.All(tsc => tsc.EntityId != sc.EntityId))
                .ToList()
                .ForEach(sc => targetSceneDataPointCollection.Remove(sc));
        }

        /// <summary>
        /// Copies Value and Urn, then merges the scene configurations by Index. Matches get their
        /// values and Enabled copied, new Indexes are added, and Indexes missing from the parsed
        /// point are removed. EntityId is left as it is, since it was the match key.
        /// </summary>
        private static void UpdateSceneDataPoint(ISceneDataPoint sceneDataPointToUpdate, ISceneDataPoint sceneDataPointFromService)
        {
            sceneDataPointToUpdate.Value = sceneDataPointFromService.Value;
            sceneDataPointToUpdate.Urn = sceneDataPointFromService.Urn;
            foreach (var scenedataPointConfigFromService in sceneDataPointFromService.SceneDataPointConfigurations)
            {
                var matchingConfigurationToSet =
                    sceneDataPointToUpdate.SceneDataPointConfigurations.FirstOrDefault(
                        sdpc => sdpc.Index == scenedataPointConfigFromService.Index);
                if (matchingConfigurationToSet != null)
                {
                    matchingConfigurationToSet.Value = scenedataPointConfigFromService.Value;
                    matchingConfigurationToSet.ExitValue = scenedataPointConfigFromService.ExitValue;
                    matchingConfigurationToSet.Delay = scenedataPointConfigFromService.Delay;
                    matchingConfigurationToSet.ExitDelay = scenedataPointConfigFromService.ExitDelay;
                    matchingConfigurationToSet.Enabled = scenedataPointConfigFromService.Enabled;
                }
                else
                {
                    // An added configuration keeps the ParentEntityId set while parsing. That
                    // equals this point's EntityId, because EntityId was the match key.
                    sceneDataPointToUpdate.SceneDataPointConfigurations.Add(scenedataPointConfigFromService);
                }
                
            }

            // Takes a snapshot with ToList before removal, as the other merge methods do.
            sceneDataPointToUpdate.SceneDataPointConfigurations
                .Where(tc => sceneDataPointFromService.SceneDataPointConfigurations.All(ttc => ttc.Index != tc.Index)).ToList()
                .ForEach(tc => sceneDataPointToUpdate.SceneDataPointConfigurations.Remove(tc));
        }

        /// <summary>
        /// A null time span becomes empty element text; the format of a set value is left to
        /// GdsValueMapper.
        /// </summary>
        private static string ToXml(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue) return string.Empty;
            return GdsValueMapper.SerializeTimerTimeSpan(timeSpan.Value);
        }

        private static string ToXml(DateTime? date)
        {
            // A null date becomes empty text, which DateFromXml reads back as DateTime.MinValue.
            if (!date.HasValue) return string.Empty;

            return GdsValueMapper.SerializeDate(date.Value);
        }

        /// <summary>
        /// Writes the enum name in lower case. DirectionFromXml parses case-insensitively, so the
        /// value reads back.
        /// </summary>
        private static string ToXml(TimerOffsetDirectionEnum? direction)
        {
            return !direction.HasValue ? string.Empty : direction.ToString().ToLower();
        }

        private static string ToXml(bool[] weekdays)
        {
            return ParserHelper.WeekdaysToXml(weekdays);
        }

        /// <summary>
        /// The element must exist, since a null node throws on Value; callers of optional elements
        /// check for presence first.
        /// </summary>
        private static TimeSpan? TimeFromXml(XElement node)
        {
            return GdsValueMapper.ParseTimerTimeSpan(node.Value);
        }

        /// <summary>
        /// Returns default(TimerOffsetDirectionEnum), not null, when the text matches no name,
        /// including empty text. The element itself must exist.
        /// </summary>
        private static TimerOffsetDirectionEnum? DirectionFromXml(XElement node)
        {
            Enum.TryParse(node.Value, true, out TimerOffsetDirectionEnum direction);
            return direction;
        }

        private static DateTime DateFromXml(XElement node)
        {
            // If the element is missing or the text is not in yyyy-MM-dd form, this returns
            // DateTime.MinValue instead of throwing. The text is taken as midnight UTC and kept in
            // UTC, so the date part stays the same as the written text.
            DateTime.TryParseExact((string)node, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal,
                out var date);
            return date;
        }

        /// <summary>
        /// Throws for a missing element or non-numeric text; the nullable return type only matches
        /// the optional properties it fills.
        /// </summary>
        private static int? IntFromXml(XElement node)
        {
            return int.Parse(node.Value);
        }

        /// <summary>
        /// A missing element, or text other than true or false in any letter case, gives false.
        /// </summary>
        private static bool BoolFromXml(XElement node)
        {
            if (node == null)
                return false;
            bool.TryParse(node.Value, out var state);
            return state;
        }

        /// <summary>
        /// Leaves the day-mask format to ParserHelper, the counterpart of ToXml(bool[]).
        /// </summary>
        private static bool[] WeekDaysFromXml(XElement element)
        {
            return ParserHelper.WeekdaysFromXml(element);
        }
    }
}
