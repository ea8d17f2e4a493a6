/*
 * Converts timer models to and from Atom-wrapped configuration XML. Serialize writes the timer's
 * plain fields and data points. For the time of day, recurrence and validity sections it then
 * picks a writer from one of three tables keyed by runtime type, each writing a Type discriminator
 * plus its own child elements. InternalParse goes the other way: it reads each section's
 * discriminator string and picks a builder from a matching string-keyed table, so each writer and
 * reader pair must agree on tag names, discriminator values and text formats. Shared static
 * helpers convert times, dates and weekday masks in both directions.
 */
namespace Sollemex.GdsChannels.Timer.Models
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Text;
    using System.Xml.Linq;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    /// <summary>
    /// All mapping tables are instance fields built once in the field initializers and never
    /// changed afterwards, so one parser instance can be used for any number of parses and
    /// serializations.
    /// </summary>
    public class TimerModelParser : ParserBase, IEntityParser
    {
        /// <summary>
        /// Every configuration element this parser reads or writes lives in this namespace. Tags
        /// are joined to it as C + name, so a lookup by the bare local name would not find the
        /// element.
        /// </summary>
        protected static readonly XNamespace C = XmlNamespace.Configuration;

        /// <summary>
        /// ToXml(DateTime) writes with this pattern and DateFromXml reads it back with ParseExact,
        /// so stored dates only read back while both sides use the same pattern. The pattern is a
        /// four-digit year, two-digit month and two-digit day joined by hyphens; the time of day is
        /// dropped.
        /// </summary>
        private const string DateFormat = "yyyy-MM-dd";

        /// <summary>
        /// Writers for the time-of-day section, keyed by the exact runtime type of the ITimeOfDay.
        /// Each adds a Type element holding the string that timeParsers uses as its key, then any
        /// fields that kind needs. A type with no entry here, including a subclass of a listed
        /// type, makes the indexer in Serialize throw KeyNotFoundException.
        /// </summary>
        private readonly IDictionary<Type, Action<XElement, ITimeOfDay>> timeSerializers =
                       new Dictionary<Type, Action<XElement, ITimeOfDay>>
                       {
                           {
                               typeof(AllTimeOfDay), (parent, timeOfDay) =>
                                   {
                                       parent.Add(new XElement(C + Tags.Type, TimeTypeValues.AllDay));
                                   }
                           },
                           {
                               typeof(BoundedTimeOfDay), (parent, timeOfDay) =>
                                   {
                                       // The cast matches because Serialize selects this entry by
                                       // the value's own runtime type.
                                       var boundedTimeOfDay = (BoundedTimeOfDay)timeOfDay;
                                       parent.Add(new XElement(C + Tags.Type, TimeTypeValues.TimeRange));
                                       // Both ends use the TimeSpan constant format, so a start of
                                       // seven and a half hours is written as "07:30:00" and
                                       // TimeFromXml reads it back with TimeSpan.Parse.
                                       parent.Add(new XElement(C + Tags.StartTime, ToXml(boundedTimeOfDay.StartTime)));
                                       parent.Add(new XElement(C + Tags.EndTime, ToXml(boundedTimeOfDay.EndTime)));
                                   }
                           },
                           {
                               typeof(DawnTillDuskTimeOfDay), (parent, timeOfDay) =>
                                   {
                                       // The dawn-to-dusk and dusk-to-dawn kinds carry no times of
                                       // their own. As with the all-day kind, only the
                                       // discriminator is written, and the reader builds a fresh
                                       // instance from it alone.
                                       parent.Add(new XElement(C + Tags.Type, TimeTypeValues.DawnTillDusk));
                                   }
                           },
                           {
                               typeof(DuskTillDawnTimeOfDay), (parent, timeOfDay) =>
                                   {
                                       parent.Add(new XElement(C + Tags.Type, TimeTypeValues.DuskTillDawn));
                                   }
                           },
                           {
                               typeof(FixedTimeOfDay), (parent, timeOfDay) =>
                                   {
                                       parent.Add(new XElement(C + Tags.Type, TimeTypeValues.PointInTime));
                                       parent.Add(new XElement(C + Tags.Time, ToXml(((FixedTimeOfDay)timeOfDay).Time)));
                                   }
                           },
                       };

        /// <summary>
        /// Writers for the validity section, keyed by exact runtime type like timeSerializers.
        /// Every kind writes BeginDate; the kinds differ only in the discriminator and in what
        /// closes the range: nothing, an EndDate or an occurrence count.
        /// </summary>
        private readonly IDictionary<Type, Action<XElement, ITimerValidity>> validitySerializers =
                       new Dictionary<Type, Action<XElement, ITimerValidity>>
                       {
                           {
                               typeof(OpenEndTimerValidity), (parent, validity) =>
                                   {
                                       parent.Add(new XElement(C + Tags.Type, ValidityValues.Begin));
                                       parent.Add(new XElement(C + Tags.BeginDate, ToXml(((OpenEndTimerValidity)validity).BeginDate)));
                                   }
                           },
                           {
                               typeof(TimeSpanTimerValidity), (parent, validity) =>
                                   {
                                       var timeSpanTimerValidity = (TimeSpanTimerValidity)validity;
                                       parent.Add(new XElement(C + Tags.Type, ValidityValues.BeginEnd));
                                       parent.Add(new XElement(C + Tags.BeginDate, ToXml(timeSpanTimerValidity.BeginDate)));
                                       parent.Add(new XElement(C + Tags.EndDate, ToXml(timeSpanTimerValidity.EndDate)));
                                   }
                           },
                           {
                               typeof(CountedTimerValidity), (parent, validity) =>
                                   {
                                       var countedTimerValidity = (CountedTimerValidity)validity;
                                       parent.Add(new XElement(C + Tags.Type, ValidityValues.Occurrences));
                                       parent.Add(new XElement(C + Tags.BeginDate, ToXml(countedTimerValidity.BeginDate)));
                                       // The count is written as the integer's text. The reader
                                       // casts the element back to int, which needs the element to
                                       // be present and numeric.
                                       parent.Add(new XElement(C + Tags.Occurrence, countedTimerValidity.Occurrences));
                                   }
                           },
                       };

        /// <summary>
        /// Writers for the recurrence section. Optional parts are left out when they hold their
        /// default, and the matching entries in intervalParsers fill in the same defaults, so such
        /// a timer round-trips unchanged.
        /// </summary>
        private readonly IDictionary<Type, Action<XElement, ITimeInterval>> intervalSerializers =
                                              new Dictionary<Type, Action<XElement, ITimeInterval>>
                                              {
                                                  {
                                                      typeof(OnceTimeInterval), (parent, interval) =>
                                                          {
                                                              parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Once));
                                                              // Only the date part is stored; on reading,
                                                              // DateFromXml returns it as midnight UTC.
                                                              parent.Add(new XElement(C + Tags.Date, ToXml(((OnceTimeInterval)interval).Date)));
                                                          }
                                                  },
                                                  {
                                                      typeof(PeriodicTimeInterval), (parent, interval) =>
                                                          {
                                                              parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Periodic));
                                                              // The period is stored as a TimeSpan in constant
                                                              // format, so ninety minutes becomes "01:30:00".
                                                              parent.Add(new XElement(C + Tags.TimePeriodic, ToXml(((PeriodicTimeInterval)interval).Interval)));
                                                          }
                                                  },
                                                  {
                                                      typeof(DailyTimeInterval), (parent, interval) =>
                                                          {
                                                              var dailyTimeInterval = (DailyTimeInterval)interval;
                                                              parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Daily));
                                                              // A period of zero or less is not written, and the
                                                              // daily parser reads a missing DayPeriodic as 0. A
                                                              // value of 0 therefore round-trips, while a negative
                                                              // value comes back as 0.
                                                              if (dailyTimeInterval.DayPeriodic > 0)
                                                              {
                                                                  parent.Add(new XElement(C + Tags.DayPeriodic, dailyTimeInterval.DayPeriodic));
                                                              }

                                                              // WeekDays is only written when at least one day is
                                                              // switched off. WeekDaysFromXml turns a missing
                                                              // element into all days set, so an all-true mask and
                                                              // an absent element mean the same thing on disk.
                                                              if (dailyTimeInterval.Weekdays.Any(day => !day))
                                                              {
                                                                  parent.Add(new XElement(C + Tags.WeekDays, ToXml(dailyTimeInterval.Weekdays)));
                                                              }
                                                          }
                                                  },
                                                  {
                                                      typeof(WeeklyTimeInterval), (parent, interval) =>
                                                          {
                                                              var weeklyTimeInterval = (WeeklyTimeInterval)interval;
                                                              parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Weekly));
                                                              if (weeklyTimeInterval.WeekPeriodic > 0)
                                                              {
                                                                  parent.Add(new XElement(C + Tags.WeekPeriodic, weeklyTimeInterval.WeekPeriodic));
                                                              }

                                                              // Unlike the daily, monthly and yearly kinds, the
                                                              // weekly kind always writes its weekday mask, even
                                                              // when every day is set.
                                                              parent.Add(new XElement(C + Tags.WeekDays, ToXml(weeklyTimeInterval.Weekdays)));
                                                          }
                                                  },
                                                  {
                                                      typeof(MonthlyTimeInterval), (parent, interval) =>
                                                          {
                                                              var monthlyTimeInterval = (MonthlyTimeInterval)interval;
                                                              parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Monthly));
                                                              // Day is always written because the monthly parser
                                                              // casts it to int without checking for a missing
                                                              // element.
                                                              parent.Add(new XElement(C + Tags.Day, monthlyTimeInterval.Day));
                                                              if (monthlyTimeInterval.MonthPeriodic > 0)
                                                              {
                                                                  parent.Add(new XElement(C + Tags.MonthPeriodic, monthlyTimeInterval.MonthPeriodic));
                                                              }

                                                              if (monthlyTimeInterval.Weekdays.Any(day => !day))
                                                              {
                                                                  parent.Add(new XElement(C + Tags.WeekDays, ToXml(monthlyTimeInterval.Weekdays)));
                                                              }
                                                          }
                                                  },
                                                  {
                                                      typeof(YearlyTimeInterval), (parent, interval) =>
                                                          {
                                                              var yearlyTimeInterval = (YearlyTimeInterval)interval;
                                                              parent.Add(new XElement(C + Tags.Type, RecurrenceValues.Yearly));
                                                              // Day and Month are both required, since the yearly
                                                              // parser casts each one directly. This kind has no
                                                              // period element.
                                                              parent.Add(new XElement(C + Tags.Day, yearlyTimeInterval.Day));
                                                              parent.Add(new XElement(C + Tags.Month, yearlyTimeInterval.Month));
                                                              if (yearlyTimeInterval.Weekdays.Any(day => !day))
                                                              {
                                                                  parent.Add(new XElement(C + Tags.WeekDays, ToXml(yearlyTimeInterval.Weekdays)));
                                                              }
                                                          }
                                                  },
                                              };

        /// <summary>
        /// Builders for the time-of-day section, keyed by the Type text. The keys are the same
        /// constants that timeSerializers writes. Lookups use the dictionary's default
        /// case-sensitive comparer, so "AllDay" would not match "allDay".
        /// </summary>
        private readonly IDictionary<string, Func<XElement, ITimeOfDay>> timeParsers =
                                              new Dictionary<string, Func<XElement, ITimeOfDay>>
                                              {
                                                  {
                                                      TimeTypeValues.AllDay, xml =>
                                                          {
                                                              return new AllTimeOfDay();
                                                          }
                                                  },
                                                  {
                                                      TimeTypeValues.TimeRange, xml =>
                                                          {
                                                              // StartTime and EndTime must both exist. A missing
                                                              // one gives TimeFromXml a null string, and
                                                              // TimeSpan.Parse then throws ArgumentNullException.
                                                              return new BoundedTimeOfDay
                                                                     {
                                                                         StartTime = TimeFromXml(xml.Element(C + Tags.StartTime)),
                                                                         EndTime = TimeFromXml(xml.Element(C + Tags.EndTime))
                                                                     };
                                                          }
                                                  },
                                                  {
                                                      TimeTypeValues.DawnTillDusk, xml =>
                                                          {
                                                              return new DawnTillDuskTimeOfDay();
                                                          }
                                                  },
                                                  {
                                                      TimeTypeValues.DuskTillDawn, xml =>
                                                          {
                                                              return new DuskTillDawnTimeOfDay();
                                                          }
                                                  },
                                                  {
                                                      TimeTypeValues.PointInTime, xml =>
                                                          {
                                                              return new FixedTimeOfDay
                                                                     {
                                                                         Time = TimeFromXml(xml.Element(C + Tags.Time))
                                                                     };
                                                          }
                                                  },
                                              };

        /// <summary>
        /// Builders for the validity section. Each one reads BeginDate through DateFromXml, so a
        /// validity without BeginDate fails to parse whatever its kind.
        /// </summary>
        private readonly IDictionary<string, Func<XElement, ITimerValidity>> validityParsers =
                                              new Dictionary<string, Func<XElement, ITimerValidity>>
                                              {
                                                  {
                                                      ValidityValues.Begin, xml =>
                                                          {
                                                              return new OpenEndTimerValidity
                                                                     {
                                                                         BeginDate = DateFromXml(xml.Element(C + Tags.BeginDate))
                                                                     };
                                                          }
                                                  },
                                                  {
                                                      ValidityValues.BeginEnd, xml =>
                                                          {
                                                              return new TimeSpanTimerValidity
                                                                     {
                                                                         BeginDate = DateFromXml(xml.Element(C + Tags.BeginDate)),
                                                                         EndDate = DateFromXml(xml.Element(C + Tags.EndDate))
                                                                     };
                                                          }
                                                  },
                                                  {
                                                      ValidityValues.Occurrences, xml =>
                                                          {
                                                              return new CountedTimerValidity
                                                                     {
                                                                         BeginDate = DateFromXml(xml.Element(C + Tags.BeginDate)),
                                                                         Occurrences = (int)xml.Element(C + Tags.Occurrence)
                                                                     };
                                                          }
                                                  },
                                              };

        /// <summary>
        /// Builders for the recurrence section. Optional period elements fall back to 0 and a
        /// missing WeekDays to all days set, mirroring what intervalSerializers leaves out.
        /// </summary>
        private readonly IDictionary<string, Func<XElement, ITimeInterval>> intervalParsers =
                                              new Dictionary<string, Func<XElement, ITimeInterval>>
                                              {
                                                  {
                                                      RecurrenceValues.Once, xml =>
                                                          {
                                                              return new OnceTimeInterval
                                                                     {
                                                                         Date = DateFromXml(xml.Element(C + Tags.Date))
                                                                     };
                                                          }
                                                  },
                                                  {
                                                      RecurrenceValues.Periodic, xml =>
                                                          {
                                                              return new PeriodicTimeInterval
                                                                     {
                                                                         Interval = TimeFromXml(xml.Element(C + Tags.TimePeriodic))
                                                                     };
                                                          }
                                                  },
                                                  {
                                                      RecurrenceValues.Daily, xml =>
                                                          {
                                                              var dailyTimeInterval = new DailyTimeInterval
                                                                                      {
                                                                                          DayPeriodic = xml.Element(C + Tags.DayPeriodic) != null ? (int)xml.Element(C + Tags.DayPeriodic) : 0
                                                                                      };
                                                              // Fills the Weekdays array the new model already
                                                              // holds, in place, rather than assigning a new one.
                                                              // The length of that array decides how many flags
                                                              // are read from the text.
                                                              WeekDaysFromXml(dailyTimeInterval.Weekdays, xml.Element(C + Tags.WeekDays));
                                                              return dailyTimeInterval;
                                                          }
                                                  },
                                                  {
                                                      RecurrenceValues.Weekly, xml =>
                                                          {
                                                              var weeklyTimeInterval = new WeeklyTimeInterval
                                                                                       {
                                                                                           WeekPeriodic = xml.Element(C + Tags.WeekPeriodic) != null ? (int)xml.Element(C + Tags.WeekPeriodic) : 0
                                                                                       };
                                                              WeekDaysFromXml(weeklyTimeInterval.Weekdays, xml.Element(C + Tags.WeekDays));
                                                              return weeklyTimeInterval;
                                                          }
                                                  },
                                                  {
                                                      RecurrenceValues.Monthly, xml =>
                                                          {
                                                              var monthlyTimeInterval = new MonthlyTimeInterval
                                                                                        {
                                                                                            Day = (int)xml.Element(C + Tags.Day),
                                                                                            MonthPeriodic = xml.Element(C + Tags.MonthPeriodic) != null
                                                                                                            ? (int)xml.Element(C + Tags.MonthPeriodic)
                                                                                                            : 0
                                                                                        };
                                                              WeekDaysFromXml(monthlyTimeInterval.Weekdays, xml.Element(C + Tags.WeekDays));
                                                              return monthlyTimeInterval;
                                                          }
                                                  },
                                                  {
                                                      RecurrenceValues.Yearly, xml =>
                                                          {
                                                              var yearlyTimeInterval = new YearlyTimeInterval
                                                                                       {
                                                                                           Day = (int)xml.Element(C + Tags.Day),
                                                                                           Month = (int)xml.Element(C + Tags.Month)
                                                                                       };
                                                              WeekDaysFromXml(yearlyTimeInterval.Weekdays, xml.Element(C + Tags.WeekDays));
                                                              return yearlyTimeInterval;
                                                          }
                                                  },
                                              };

        /// <summary>
        /// Supplied by the caller; CreateXmlInterpreter invokes it for each element it is asked to
        /// interpret.
        /// </summary>
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;

        public TimerModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
        {
            this.xmlInterpreterCreator = xmlInterpreterCreator;
        }

        /// <summary>
        /// The category the registry names for timer entries.
        /// </summary>
        public EntityType Category => EntityType.Timer;

        /// <summary>
        /// Makes a TimerModel carrying the feed item's Id and fills it through the inherited Parse
        /// before returning it.
        /// </summary>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var timer = new TimerModel(syndicationItem.Id);
            Parse(timer, syndicationItem);
            return timer;
        }

        /// <summary>
        /// Builds the Atom entry for a timer: a conf Timer element holding the fixed fields and
        /// data points, then up to three optional sections, all wrapped in an atom entry and
        /// content. A model that is null or not a TimerModel is rejected with
        /// ArgumentNullException.
        /// </summary>
        public XNode Serialize(IServiceObject model)
        {
            var timer = model as TimerModel;
            if (timer == null)
            {
                throw new ArgumentNullException("model");
            }

            XName tag = C + Tags.Timer;
            // EntityName is always the literal "Timer". A null or empty Author becomes an empty
            // element, and Created, LastModified and Enabled are formatted with the invariant
            // culture so the text does not depend on the machine's culture. Each data point goes
            // through CreateDataPointValueNode, which also rewrites that point's Reference on the
            // model.
            var element = new XElement(
                tag,
                new XElement(C + "EntityId", timer.Id.Id),
                new XElement(C + "EntityName", "Timer"),
                new XElement(C + "Created", timer.Created.ToString(CultureInfo.InvariantCulture)),
                new XElement(C + "LastModified", timer.LastModified.ToString(CultureInfo.InvariantCulture)),
                new XElement(C + "Author", string.IsNullOrEmpty(timer.Author) ? string.Empty : timer.Author),
                new XElement(C + "Name", timer.Name),
                new XElement(C + "Enabled", timer.Enabled.ToString(CultureInfo.InvariantCulture)),
                new XElement(C + "DataPoints", timer.DataPoints.Select(CreateDataPointValueNode)),
                new XElement(C + "DeviceId", timer.DeviceId),
                new XElement(C + "ChannelIdentifier", timer.ChannelIdentifier));

            // Each optional section is only written when it is set. When the XML lacks a section,
            // the reader clears Recurrence and Validity but leaves TimerType as it was.
            if (timer.TimerType != null)
            {
                var timerTypeNode = new XElement(C + Tags.TimerType);
                // The lookup uses the exact runtime type. An unlisted type throws
                // KeyNotFoundException here, before the section is added to the element.
                timeSerializers[timer.TimerType.GetType()].Invoke(timerTypeNode, timer.TimerType);
                element.Add(timerTypeNode);
            }

            if (timer.Recurrence != null)
            {
                var recurrenceNode = new XElement(C + Tags.Recurrence);
                intervalSerializers[timer.Recurrence.GetType()].Invoke(recurrenceNode, timer.Recurrence);
                element.Add(recurrenceNode);
            }

            if (timer.Validity != null)
            {
                // Validity is written under ValidityNextTriggerTime, the same tag InternalParse
                // reads it from.
                var validityNode = new XElement(C + Tags.ValidityNextTriggerTime);
                validitySerializers[timer.Validity.GetType()].Invoke(validityNode, timer.Validity);
                element.Add(validityNode);
            }

            // The xmlns attributes declare the atom and conf prefixes on the entry, so LINQ to XML
            // writes the nested elements with those prefixes.
            var dom = new XDocument(
                new XElement(
                    XmlNamespace.Atom + "entry",
                    new XAttribute(XNamespace.Xmlns + "atom", XmlNamespace.Atom.NamespaceName),
                    new XAttribute(XNamespace.Xmlns + "conf", C.NamespaceName),
                    new XElement(XmlNamespace.Atom + "content", element)));

            // The caller gets the entry element itself rather than the document around it;
            // SerializeToAtom relies on this.
            return dom.Root;
        }

        /// <summary>
        /// The atom entry of the timer, which <see cref="Serialize"/> builds.
        /// </summary>
        public XElement SerializeToAtom(IServiceObject model)
        {
            // The cast holds because Serialize returns the document's root element. Its exceptions
            // for a null or foreign model pass through unchanged.
            return (XElement)this.Serialize(model);
        }

        protected override IXmlInterpreter CreateXmlInterpreter(XElement element)
        {
            // A new interpreter is requested from the supplied factory on every call, over the
            // element given.
            return this.xmlInterpreterCreator(element);
        }

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity",
            Justification = "Complexity is only used for maximum allowed length of a method, not for complexity a method.")]
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            var timer = model as TimerModel;
            if (timer == null)
            {
                throw new InvalidOperationException("The scene set model is null. Can't run the internal parse");
            }

            // The first call only tests for presence; the node is fetched again to read its value.
            if (xmlInterpreter.GetAggregatedNode(new[] { Tags.Name }) != null)
            {
                timer.Name = xmlInterpreter.GetAggregatedNode(new[] { Tags.Name }).Value;
            }

            if (xmlInterpreter.GetAggregatedNode(new[] { Tags.DeviceId }) != null)
            {
                timer.DeviceId = xmlInterpreter.GetAggregatedNode(new[] { Tags.DeviceId }).Value;
            }

            if (xmlInterpreter.GetAggregatedNode(new[] { Tags.ChannelIdentifier }) != null)
            {
                timer.ChannelIdentifier = xmlInterpreter.GetAggregatedNode(new[] { Tags.ChannelIdentifier }).Value;
            }

            // Enabled needs a node with non-empty text. bool.Parse accepts "True" or "False" in
            // any letter case, which covers what Serialize writes, and throws FormatException on
            // other text such as "1".
            if (xmlInterpreter.GetAggregatedNode(new[] { Tags.Enabled }) != null && !string.IsNullOrEmpty(xmlInterpreter.GetAggregatedNode(new[] { Tags.Enabled }).Value))
            {
                timer.Enabled = bool.Parse(xmlInterpreter.GetAggregatedNode(new[] { Tags.Enabled }).Value);
            }

            // This section has no else branch, so when it is absent the previous TimerType is
            // kept, unlike Recurrence and Validity below.
            XElement timerType = xmlInterpreter.GetAggregatedNode(new[] { Tags.TimerType });
            if (timerType != null)
            {
                // A missing Type element casts to null, and TryGetValue with a null key throws
                // ArgumentNullException. An unknown discriminator finds no builder and leaves
                // TimerType unchanged.
                var typeValue = (string)timerType.Element(C + Tags.Type);
                Func<XElement, ITimeOfDay> parser;
                if (timeParsers.TryGetValue(typeValue, out parser))
                {
                    timer.TimerType = parser.Invoke(timerType);
                }
            }

            XElement intervalType = xmlInterpreter.GetAggregatedNode(new[] { Tags.Recurrence });
            if (intervalType != null)
            {
                var typeValue = (string)intervalType.Element(C + Tags.Type);
                Func<XElement, ITimeInterval> parser;
                if (intervalParsers.TryGetValue(typeValue, out parser))
                {
                    timer.Recurrence = parser.Invoke(intervalType);
                }
            }
            else
            {
                // An absent Recurrence section clears the property. A present section with an
                // unknown discriminator instead keeps the previous value.
                timer.Recurrence = null;
            }

            XElement validityTypeWithNextTrigger = xmlInterpreter.GetAggregatedNode(new[] { Tags.ValidityNextTriggerTime });
            if (validityTypeWithNextTrigger != null)
            {
                var typeValue = (string)validityTypeWithNextTrigger.Element(C + Tags.Type);
                Func<XElement, ITimerValidity> parser;
                if (validityParsers.TryGetValue(typeValue, out parser))
                {
                    timer.Validity = parser.Invoke(validityTypeWithNextTrigger);
                }
            }
            else
            {
                timer.Validity = null;
            }

            // The data point list is replaced only when at least one DataPoints node is found;
            // otherwise the existing points stay. When nodes are found, the list is cleared first
            // so that parsing twice does not append duplicates.
            var configDataPointValues = xmlInterpreter.GetNodes("DataPoints").ToList();
            if (configDataPointValues.Any())
            {
                timer.DataPoints.Clear();
                // Child elements of every DataPoints node found are taken, so points from several
                // nodes end up in one list.
                foreach (var node in configDataPointValues.Elements())
                {
                    // A missing Value attribute gives null, matching the writer, which omits Value
                    // when it is null. The nested initializer sets Reference on the DataPoint
                    // object the new model already holds rather than creating a new one.
                    var item = new DataPointValueModel
                    {
                        Value = node.Attribute("Value") != null ? TypeConversion.ConvertToString(node.Attribute("Value").Value, CultureInfo.InvariantCulture) : null,
                        DataPoint = { Reference = EntityLink.FromRelativeUri((string)node.Attribute("Id"), "datapoint") }
                    };

                    timer.DataPoints.Add(item);
                }
            }
        }

        /// <summary>
        /// Raises property notifications for Name, Enabled, Recurrence, Validity and TimerType;
        /// DeviceId, ChannelIdentifier and DataPoints are not notified here. A model that is not a
        /// TimerModel is ignored silently, whereas InternalParse throws for one.
        /// </summary>
        protected override void UpdateProperties(IServiceObject model)
        {
            var timer = model as TimerModel;
            if (timer == null)
            {
                return;
            }

            timer.NotifyProperty(() => timer.Name);
            timer.NotifyProperty(() => timer.Enabled);
            timer.NotifyProperty(() => timer.Recurrence);
            timer.NotifyProperty(() => timer.Validity);
            timer.NotifyProperty(() => timer.TimerType);
        }

        /// <summary>
        /// Before writing, replaces the model's Reference with one built from the linked object's
        /// absolute Id URI, or from an empty string when no object is linked, so serializing
        /// changes the model. The reference's RelativeUri is written as Id, which InternalParse
        /// reads back with FromRelativeUri.
        /// </summary>
        private static XElement CreateDataPointValueNode(DataPointValueModel datapointValue)
        {
            datapointValue.DataPoint.Reference = EntityLink.FromAbsoluteUri(datapointValue.DataPoint.Object == null ? string.Empty : datapointValue.DataPoint.Object.Id.Uri.ToString(), "datapoint", QualifiedName.Projects);
            var element = new XElement(
                C + "DataPoint",
                new XAttribute("Id", datapointValue.DataPoint.Reference.RelativeUri));

            // Value is omitted only when it is null, so the reader restores null; an empty string
            // is still written as an empty attribute.
            if (datapointValue.Value != null)
            {
                element.Add(new XAttribute("Value", datapointValue.Value));
            }

            return element;
        }

        private static string ToXml(TimeSpan timeSpan)
        {
            // The "c" format is the culture-independent constant format, with days before a dot
            // when present: one day, two hours and thirty minutes gives "1.02:30:00".
            return timeSpan.ToString("c", CultureInfo.InvariantCulture);
        }

        private static string ToXml(DateTime date)
        {
            // The time of day and the Kind are dropped without conversion, so a local value late
            // in the evening is written with its local calendar day.
            return date.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        private static string ToXml(bool[] weekdays)
        {
            // The capacity of 7 is only a starting size. Position i maps to the letter at i in
            // "MTWTFSS" when set and to '-' otherwise, so Monday, Wednesday and Friday give
            // "M-W-F--". An array longer than seven indexes past the letters and throws
            // IndexOutOfRangeException.
            var list = new StringBuilder(7);
            for (int i = 0; i < weekdays.Length; i++)
            {
                list.Append(weekdays[i] ? "MTWTFSS"[i] : '-');
            }

            return list.ToString();
        }

        private static TimeSpan TimeFromXml(XElement node)
        {
            // A missing node casts to null and TimeSpan.Parse throws ArgumentNullException. Any
            // text that TimeSpan.Parse accepts is read, not only the constant format the writers
            // produce.
            return TimeSpan.Parse((string)node, CultureInfo.InvariantCulture);
        }

        private static DateTime DateFromXml(XElement node)
        {
            // The text must match the date format exactly. It is taken as midnight UTC and kept in
            // UTC with Kind Utc, so the date part stays the same as the written text. A missing
            // node throws.
            return DateTime.ParseExact((string)node, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal);
        }

        /// <summary>
        /// Fills the given array in place. A missing element sets every flag, the counterpart of
        /// writers that omit an all-true mask. Otherwise a position is set unless its character is
        /// '-', so any letter counts and "M-W-F--" gives Monday, Wednesday and Friday. Text shorter
        /// than the array throws IndexOutOfRangeException, and extra characters are ignored.
        /// </summary>
        private static void WeekDaysFromXml(bool[] weekDays, XElement element)
        {
            if (element == null)
            {
                for (int i = 0; i < weekDays.Length; i++)
                {
                    weekDays[i] = true;
                }

                return;
            }

            var weekDaysFlags = (string)element;
            for (int i = 0; i < weekDays.Length; i++)
            {
                weekDays[i] = weekDaysFlags[i] != '-';
            }
        }

        /// <summary>
        /// Local element names, each joined to C and shared by readers and writers. Serialize
        /// writes EntityId, EntityName, Created, LastModified, Author and DataPoints as literal
        /// strings rather than through these constants.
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

            public const string Name = "Name";

            public const string DeviceId = "DeviceId";

            public const string ChannelIdentifier = "ChannelIdentifier";

            public const string Enabled = "Enabled";
        }

        /// <summary>
        /// Discriminator texts for Type inside TimerType. timeSerializers writes them and
        /// timeParsers uses them as keys, so changing one changes the stored format and stops older
        /// data from matching.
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
        /// Discriminator texts for Type inside the validity section, shared by validitySerializers
        /// and validityParsers in the same way.
        /// </summary>
        private static class ValidityValues
        {
            public const string BeginEnd = "beginEnd";

            public const string Begin = "begin";

            public const string Occurrences = "occurrences";
        }

        /// <summary>
        /// Discriminator texts for Type inside Recurrence, shared by intervalSerializers and
        /// intervalParsers in the same way.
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
    }
}
