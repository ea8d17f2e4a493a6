/*
 * Builds a localized, multi-line text that describes a timer configuration.
 * GetReadableTimerConfiguration starts from a header resource. When the Type, Recurrence and
 * Validity sections are all present, it appends either three lines (type, recurrence, validity) or
 * a single "disabled" line. Each line is produced by looking up a formatter lambda in a static
 * dictionary, keyed by the enum value selected in that section. Helper methods turn dates, times,
 * durations, weekday flags and month numbers into text using the current culture and shared
 * resource strings. The class holds no instance state; its lookup tables are static readonly and
 * built once, when the type is initialized.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Extensions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;


namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    using Resources = Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties.Resources;

    public class TimerConfigurationInfo : ITimerConfigurationInfo
    {
        /// <summary>
        /// Returns just the header when any of the three sections is null, so the caller gets a
        /// short but non-null text. The argument itself must not be null, because IsTimerValid
        /// dereferences it straight away.
        /// </summary>
        public string GetReadableTimerConfiguration(ITimerConfiguration timerConfiguration)
        {
            var readableTimerConfiguration = Resources.TimerInfoTimerBegin;

            // Every appended segment starts with a newline and a tab. The result is therefore the
            // header followed by indented lines, in this order.
            if (IsTimerValid(timerConfiguration))
            {
                if (timerConfiguration.Enabled)
                {
                    // Type, recurrence and validity are appended in a fixed order. Each call falls
                    // back to its own "unknown" line when its section's selected value has no
                    // formatter.
                    readableTimerConfiguration += GetTypeText(timerConfiguration);
                    readableTimerConfiguration += GetRecurrenceText(timerConfiguration);
                    readableTimerConfiguration += GetValidityText(timerConfiguration);
                }
                else
                {
                    // A disabled timer still needs valid sections to reach this branch; otherwise
                    // only the header is returned.
                    readableTimerConfiguration += GetTimerDisabledText();
                }
            }

            return readableTimerConfiguration;
        }

        private static bool IsTimerValid(ITimerConfiguration timerConfiguration)
        {
            // These are the three sections that GetTypeText, GetRecurrenceText and GetValidityText
            // read without checking for null, so this check must stay in step with them.
            return timerConfiguration.Type != null && timerConfiguration.Recurrence != null &&
                   timerConfiguration.Validity != null;
        }

        private static string GetDate(DateTime? date)
        {
            // A null date becomes an empty string, so the surrounding format sentence shows a
            // blank instead of failing. Non-null dates use the current culture's short date
            // pattern.
            return date?.ToShortDateString() ?? string.Empty;
        }

        private static string GetTime(TimeSpan? time)
        {
            // A missing time likewise becomes an empty string, leaving a gap in the formatted
            // sentence rather than throwing.
            if (!time.HasValue)
            {
                return string.Empty;
            }

            return time.Value.ToTimeString(CultureInfo.CurrentCulture);
        }

        private static string GetTimeSpan(TimeSpan? timeSpan)
        {
            if (!timeSpan.HasValue)
            {
                return string.Empty;
            }

            // Durations such as offsets and intervals go through the ToDisplayString extension
            // with the current culture. A null duration becomes an empty string.
            return timeSpan.Value.ToDisplayString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// The array is read as one flag per weekday, with index 0 as Monday, matching
        /// GetWeekDayName. The array must not be null, because Count is called on it directly.
        /// </summary>
        private static string GetActivatedWeekdayNames(bool[] weekDays)
        {
            // The total number of set flags is needed up front to recognise the second-to-last and
            // last names while looping.
            var countActivatedWeekDays = weekDays.Count(d => d.Equals(true));
            var countActivatedWeekDay = 0;

            var weekDayNames = string.Empty;

            for (var i = 0; i < weekDays.Length; i++)
            {
                if (weekDays[i].Equals(true))
                {
                    countActivatedWeekDay += 1;
                    var weekDayName = GetWeekDayName(i);

                    // Worked example: Monday, Wednesday and Friday set gives a total of 3. Monday
                    // (counter 1) gets the separator, Wednesday (counter 2 = 3 − 1) gets the "and"
                    // text, and Friday (counter 3) gets nothing. With a single set day, only the
                    // second branch matches. With no set days, the result is an empty string.
                    if (countActivatedWeekDays - 1 == countActivatedWeekDay)
                    {
                        weekDayNames += weekDayName + Resources.TimerInfoWeekdaysListingAnd;
                    }
                    else if (countActivatedWeekDays == countActivatedWeekDay)
                    {
                        weekDayNames += weekDayName;
                    }
                    else
                    {
                        weekDayNames += weekDayName + Resources.TimerInfoWeekdaysSeparation;
                    }
                }
            }

            return weekDayNames;
        }

        /// <summary>
        /// Maps a zero-based index to a localized day name, starting at Monday. Any index outside
        /// 0–6 falls back to the Monday text.
        /// </summary>
        private static string GetWeekDayName(int index)
        {
            switch (index)
            {
                case 0:
                    return Selsatia.Sollemex.Resources.Resources.WeekDayMonday;
                case 1:
                    return Selsatia.Sollemex.Resources.Resources.WeekDayTuesday;
                case 2:
                    return Selsatia.Sollemex.Resources.Resources.WeekDayWednesday;
                case 3:
                    return Selsatia.Sollemex.Resources.Resources.WeekDayThursday;
                case 4:
                    return Selsatia.Sollemex.Resources.Resources.WeekDayFriday;
                case 5:
                    return Selsatia.Sollemex.Resources.Resources.WeekDaySaturday;
                case 6:
                    return Selsatia.Sollemex.Resources.Resources.WeekDaySunday;
            }
            return Selsatia.Sollemex.Resources.Resources.WeekDayMonday;
        }

        /// <summary>
        /// Months are one-based here (1 = January), unlike the weekday index. Any value outside
        /// 1–12 falls back to the January text.
        /// </summary>
        private static string GetMonthName(int monthIndex)
        {
            switch (monthIndex)
            {
                case 1:
                    return Selsatia.Sollemex.Resources.Resources.MonthJanuary;
                case 2:
                    return Selsatia.Sollemex.Resources.Resources.MonthFebruary;
                case 3:
                    return Selsatia.Sollemex.Resources.Resources.MonthMarch;
                case 4:
                    return Selsatia.Sollemex.Resources.Resources.MonthApril;
                case 5:
                    return Selsatia.Sollemex.Resources.Resources.MonthMay;
                case 6:
                    return Selsatia.Sollemex.Resources.Resources.MonthJune;
                case 7:
                    return Selsatia.Sollemex.Resources.Resources.MonthJuly;
                case 8:
                    return Selsatia.Sollemex.Resources.Resources.MonthAugust;
                case 9:
                    return Selsatia.Sollemex.Resources.Resources.MonthSeptember;
                case 10:
                    return Selsatia.Sollemex.Resources.Resources.MonthOctober;
                case 11:
                    return Selsatia.Sollemex.Resources.Resources.MonthNovember;
                case 12:
                    return Selsatia.Sollemex.Resources.Resources.MonthDezember;
            }
            return Selsatia.Sollemex.Resources.Resources.MonthJanuary;
        }


        private static string GetTimerDisabledText()
        {
            // Uses the same newline-and-tab prefix as the other segments, so the disabled line is
            // indented like them.
            return "\n" + "\t" + Resources.TimerInfoTimerDisabled;
        }

        /// <summary>
        /// Maps each timer type to a lambda that reads only the Type section. A type that is not in
        /// this table produces the "unknown type" line in GetTypeText. Static fields initialize in
        /// textual order, but these lambdas call only static methods, so the order does not matter.
        /// </summary>
        private static readonly Dictionary<TimerTypeEnum, Func<ITimerConfiguration, string>> TimerTypeTextResources =
            new Dictionary<TimerTypeEnum, Func<ITimerConfiguration, string>>
            {
                {
                    TimerTypeEnum.PointInTime, timerConfiguration => string.Format(Resources.TimerInfoTypePointInTime,
                        GetTime(timerConfiguration.Type.Time))
                },
                {
                    TimerTypeEnum.Dawn, timerConfiguration =>
                    {
                        // A zero offset gives the plain dawn text. Otherwise Direction selects the
                        // "before" or "after" wording, and any Direction other than Before is
                        // treated as after.
                        if (!timerConfiguration.Type.Offset.Equals(TimeSpan.Zero))
                        {
                            if (timerConfiguration.Type.Direction.Equals(TimerOffsetDirectionEnum.Before))
                            {
                                return string.Format(Resources.TimerInfoTypeDawnWithBeforeOffset,
                                    GetTimeSpan(timerConfiguration.Type.Offset));
                            }

                            return string.Format(Resources.TimerInfoTypeDawnWithAfterOffset,
                                GetTimeSpan(timerConfiguration.Type.Offset));
                        }

                        return Resources.TimerInfoTypeDawn;
                    }
                },
                {
                    TimerTypeEnum.Dusk, timerConfiguration =>
                    {
                        // Same rule as Dawn: zero offset gives the plain text, and any non-Before
                        // direction gives the "after" wording.
                        if (!timerConfiguration.Type.Offset.Equals(TimeSpan.Zero))
                        {
                            if (timerConfiguration.Type.Direction.Equals(TimerOffsetDirectionEnum.Before))
                            {
                                return string.Format(Resources.TimerInfoTypeDuskWithBeforeOffset,
                                    GetTimeSpan(timerConfiguration.Type.Offset));
                            }

                            return string.Format(Resources.TimerInfoTypeDuskWithAfterOffset,
                                GetTimeSpan(timerConfiguration.Type.Offset));
                        }

                        return Resources.TimerInfoTypeDusk;
                    }
                },
                {
                    TimerTypeEnum.TimeRange, timerConfiguration =>
                        string.Format(Resources.TimerInfoTypeTimeRange, GetTime(timerConfiguration.Type.Time),
                            GetTime(timerConfiguration.Type.EndTime))
                },
                {
                    TimerTypeEnum.DawnTillDusk, timerConfiguration =>
                    {
                        var text = string.Empty;
                        // When both offsets are zero, a single combined sentence is used.
                        // Otherwise the text is built from a start part and an end part. Offset
                        // pairs with Direction, and EndOffset pairs with EndDirection.
                        if (timerConfiguration.Type.Offset.Equals(TimeSpan.Zero) &&
                            timerConfiguration.Type.EndOffset.Equals(TimeSpan.Zero))
                        {
                            return Resources.TimerInfoTypeDawnTillDusk;
                        }

                        // Example: Offset 30 minutes with Direction Before and EndOffset zero
                        // gives the "with before offset" part (containing the 30-minute display
                        // string), followed by the "no end offset" part.
                        if (!timerConfiguration.Type.Offset.Equals(TimeSpan.Zero))
                        {
                            if (timerConfiguration.Type.Direction.Equals(TimerOffsetDirectionEnum.Before))
                            {
                                text = string.Format(Resources.TimerInfoTypeDawnTillDuskWithBeforeOffset, GetTimeSpan(timerConfiguration.Type.Offset));
                            }
                            else
                            {
                                text = string.Format(Resources.TimerInfoTypeDawnTillDuskWithAfterOffset, GetTimeSpan(timerConfiguration.Type.Offset));
                            }
                        }
                        else
                        {
                            // Calling string.Format with no arguments still parses the resource as
                            // a format string, so escaped braces in it collapse to single braces.
                            text = string.Format(Resources.TimerInfoTypeDawnTillDuskNoOffset);
                        }

                        if (!timerConfiguration.Type.EndOffset.Equals(TimeSpan.Zero))
                        {
                            if (timerConfiguration.Type.EndDirection.Equals(TimerOffsetDirectionEnum.Before))
                            {
                                text += string.Format(Resources.TimerInfoTypeDawnTillDuskWithBeforeEndOffset, GetTimeSpan(timerConfiguration.Type.EndOffset));
                            }
                            else
                            {
                                text += string.Format(Resources.TimerInfoTypeDawnTillDuskWithAfterEndOffset, GetTimeSpan(timerConfiguration.Type.EndOffset));
                            }
                        }
                        else
                        {
                            text += string.Format(Resources.TimerInfoTypeDawnTillDuskNoEndOffset);
                        }

                        return text;
                    }
                },
                {
                    TimerTypeEnum.DuskTillDawn, timerConfiguration =>
                    {
                        var text = string.Empty;
                        // Mirrors DawnTillDusk with the dusk-to-dawn resources: both offsets zero
                        // yields one sentence, anything else yields a start part plus an end part.
                        if (timerConfiguration.Type.Offset.Equals(TimeSpan.Zero) &&
                            timerConfiguration.Type.EndOffset.Equals(TimeSpan.Zero))
                        {
                            return Resources.TimerInfoTypeDuskTillDawn;
                        }

                        if (!timerConfiguration.Type.Offset.Equals(TimeSpan.Zero))
                        {
                            if (timerConfiguration.Type.Direction.Equals(TimerOffsetDirectionEnum.Before))
                            {
                                text = string.Format(Resources.TimerInfoTypeDuskTillDawnWithBeforeOffset,
                                    GetTimeSpan(timerConfiguration.Type.Offset));
                            }
                            else
                            {
                                text = string.Format(Resources.TimerInfoTypeDuskTillDawnWithAfterOffset,
                                    GetTimeSpan(timerConfiguration.Type.Offset));
                            }
                        }
                        else
                        {
                            text = string.Format(Resources.TimerInfoTypeDuskTillDawnNoOffset);
                        }

                        // The end part is always appended, even when only the start offset is
                        // non-zero. In that case the "no end offset" wording completes the
                        // sentence.
                        if (!timerConfiguration.Type.EndOffset.Equals(TimeSpan.Zero))
                        {
                            if (timerConfiguration.Type.EndDirection.Equals(TimerOffsetDirectionEnum.Before))
                            {
                                text += string.Format(Resources.TimerInfoTypeDuskTillDawnWithBeforeEndOffset,
                                    GetTimeSpan(timerConfiguration.Type.EndOffset));
                            }
                            else
                            {
                                text += string.Format(Resources.TimerInfoTypeDuskTillDawnWithAfterEndOffset,
                                    GetTimeSpan(timerConfiguration.Type.EndOffset));
                            }
                        }
                        else
                        {
                            text += string.Format(Resources.TimerInfoTypeDuskTillDawnNoEndOffset);
                        }

                        return text;
                    }
                },
                {
                    TimerTypeEnum.AllDay, timerConfiguration => Resources.TimerInfoTypeAllDay
                }
            };

        /// <summary>
        /// Looks up the formatter for the selected type. It returns the "unknown" line both when
        /// the type has no entry and when the formatter's text is reported empty by IsEmpty.
        /// </summary>
        private static string GetTypeText(ITimerConfiguration timerConfiguration)
        {
            if (TimerTypeTextResources.ContainsKey(timerConfiguration.Type.SelectedType))
            {
                var textOfResource = TimerTypeTextResources[timerConfiguration.Type.SelectedType](timerConfiguration);
                if (!textOfResource.IsEmpty())
                {
                    return "\n" + "\t" + textOfResource;
                }
            }

            return "\n" + "\t" + Resources.TimerInfoTypeUnknown;
        }

        /// <summary>
        /// Maps each recurrence kind to a lambda that reads the Recurrence section. WeekDays is
        /// read by the Week, Month and Year entries, and the Week entry requires it to be non-null.
        /// </summary>
        private static readonly Dictionary<TimerRecurrenceEnum, Func<ITimerConfiguration, string>> TimerRecurrenceTextResources =
            new Dictionary<TimerRecurrenceEnum, Func<ITimerConfiguration, string>>
            {
                {
                    TimerRecurrenceEnum.Once,
                    timerConfiguration => string.Format(Resources.TimerInfoRecurrenceOnce,
                        GetDate(timerConfiguration.Recurrence.Date))
                },
                {
                    TimerRecurrenceEnum.Periodic,
                    timerConfiguration => string.Format(Resources.TimerInfoRecurrencePeriodic,
                        GetTimeSpan(timerConfiguration.Recurrence.Interval))
                },
                {
                    TimerRecurrenceEnum.Day,
                     timerConfiguration =>
                     {
                         // A DayPeriodic value that is null or 1 means every day and uses the
                         // plain text. Any other value, for example 3, fills the periodic sentence
                         // with that number.
                         return timerConfiguration.Recurrence.DayPeriodic.HasValue && timerConfiguration.Recurrence.DayPeriodic != 1
                              ? string.Format(Resources.TimerInfoRecurrenceDayPeriodic, timerConfiguration.Recurrence.DayPeriodic)
                              : Resources.TimerInfoRecurrenceDay;
                     }
                },
                {
                    TimerRecurrenceEnum.Week,
                    timerConfiguration =>
                    {
                        // Same null-or-1 rule as Day, applied to WeekPeriodic. Both branches list
                        // the set weekdays through GetActivatedWeekdayNames.
                        return timerConfiguration.Recurrence.WeekPeriodic.HasValue && timerConfiguration.Recurrence.WeekPeriodic != 1
                             ? string.Format(Resources.TimerInfoRecurrenceWeekPeriodic, timerConfiguration.Recurrence.WeekPeriodic, GetActivatedWeekdayNames(timerConfiguration.Recurrence.WeekDays))
                             : string.Format(Resources.TimerInfoRecurrenceWeek, GetActivatedWeekdayNames(timerConfiguration.Recurrence.WeekDays));
                    }
                },
                {
                    TimerRecurrenceEnum.Month,
                    timerConfiguration =>
                    {
                        // A non-null WeekDays array switches to the weekday-within-month wording,
                        // where Day comes first, then the weekday names. A null array falls
                        // through to the day-of-month wording below.
                        if (timerConfiguration.Recurrence.WeekDays != null)
                        {
                            // In the periodic weekday form the placeholders are Day, weekday
                            // names, then MonthPeriodic. The resource's numbered placeholders must
                            // keep this order.
                            return timerConfiguration.Recurrence.MonthPeriodic.HasValue && timerConfiguration.Recurrence.MonthPeriodic != 1
                              ? string.Format(Resources.TimerInfoRecurrenceMonthWeekDayPeriodic, timerConfiguration.Recurrence.Day, GetActivatedWeekdayNames(timerConfiguration.Recurrence.WeekDays), timerConfiguration.Recurrence.MonthPeriodic)
                              : string.Format(Resources.TimerInfoRecurrenceMonthWeekDay, timerConfiguration.Recurrence.Day, GetActivatedWeekdayNames(timerConfiguration.Recurrence.WeekDays));
                        }

                        return timerConfiguration.Recurrence.MonthPeriodic.HasValue && timerConfiguration.Recurrence.MonthPeriodic != 1
                             ? string.Format(Resources.TimerInfoRecurrenceMonthDayPeriodic, timerConfiguration.Recurrence.Day, timerConfiguration.Recurrence.MonthPeriodic)
                             : string.Format(Resources.TimerInfoRecurrenceMonthDay, timerConfiguration.Recurrence.Day);
                    }
                },
                {
                    TimerRecurrenceEnum.Year,
                    timerConfiguration =>
                    {
                        // A null Month defaults to 1, giving January. Out-of-range numbers also
                        // end up as January through GetMonthName's fallback.
                        var monthName = GetMonthName(timerConfiguration.Recurrence.Month ?? 1);
                        // As with Month, a WeekDays array selects the weekday phrasing (Day,
                        // weekday names, month name); otherwise the sentence uses only Day and the
                        // month name.
                        if (timerConfiguration.Recurrence.WeekDays != null)
                        {
                            return string.Format(Resources.TimerInfoRecurrenceYearWeekDay, timerConfiguration.Recurrence.Day, GetActivatedWeekdayNames(timerConfiguration.Recurrence.WeekDays), monthName);
                        }

                        return string.Format(Resources.TimerInfoRecurrenceYearDay, timerConfiguration.Recurrence.Day, monthName);
                    }
                }
            };

        /// <summary>
        /// Same lookup-then-fallback scheme as GetTypeText, applied to the selected recurrence
        /// kind.
        /// </summary>
        private static string GetRecurrenceText(ITimerConfiguration timerConfiguration)
        {
            if (TimerRecurrenceTextResources.ContainsKey(timerConfiguration.Recurrence.SelectedRecurrence))
            {
                var textOfResource =
                    TimerRecurrenceTextResources[timerConfiguration.Recurrence.SelectedRecurrence](timerConfiguration);
                if (!textOfResource.IsEmpty())
                {
                    return "\n" + "\t" + textOfResource;
                }
            }

            return "\n" + "\t" + Resources.TimerInfoRecurrenceUnknown;
        }

        /// <summary>
        /// Maps each validity kind to a lambda that reads the Validity section. Begin and End go
        /// through GetDate, so a null date shows as blank. Occurrences is passed to string.Format
        /// as is.
        /// </summary>
        private static readonly Dictionary<TimerValidityEnum, Func<ITimerConfiguration, string>>
            TimerValidityTextResources = new Dictionary<TimerValidityEnum, Func<ITimerConfiguration, string>>
            {
                {
                    TimerValidityEnum.Begin, timerConfiguration => string.Format(Resources.TimerInfoValidityBegin,
                        GetDate(timerConfiguration.Validity.Begin))
                },
                {
                    TimerValidityEnum.End, timerConfiguration => string.Format(Resources.TimerInfoValidityEnd,
                        GetDate(timerConfiguration.Validity.End))
                },
                {
                    TimerValidityEnum.BeginToEnd, timerConfiguration => string.Format(
                        Resources.TimerInfoValidityBeginToEnd, GetDate(timerConfiguration.Validity.Begin),
                        GetDate(timerConfiguration.Validity.End))
                },
                {
                    TimerValidityEnum.Occurrences, timerConfiguration => string.Format(
                        Resources.TimerInfoValidityOccurrences, timerConfiguration.Validity.Occurrences)
                }
            };

        /// <summary>
        /// Same lookup-then-fallback scheme as the other two sections; the validity line is the
        /// last line of the output.
        /// </summary>
        private static string GetValidityText(ITimerConfiguration timerConfiguration)
        {
            if (TimerValidityTextResources.ContainsKey(timerConfiguration.Validity.SelectedValidity))
            {
                var textOfResource =
                    TimerValidityTextResources[timerConfiguration.Validity.SelectedValidity](timerConfiguration);

                if (!textOfResource.IsEmpty())
                {
                    return "\n" + "\t" + textOfResource;
                }
            }

            return "\n" + "\t" + Resources.TimerInfoValidityUnknown;
        }
    }
}
