/*
 * Turns a timer's recurrence settings into a list of report rows, each built by passing a
 * localized label and its display text to the injected factory. CreateValues is the only entry
 * point. It switches on the selected recurrence kind and hands off to one private builder per
 * kind. The monthly and yearly builders choose between a weekday form and a fixed-day form by
 * checking whether any WeekDays flag is set. They share helpers that turn the first set weekday
 * flag and the zero-based Month into names, while the weekly builder joins the set weekday
 * abbreviations through a comma-joining helper.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports
{
   public sealed class TimerRecurrenceValuesService : ITimerRecurrenceValuesService
   {
      /// <summary>
      /// Shared by every builder; each row in the returned lists comes from one Create call, with
      /// the label resource first and the value second.
      /// </summary>
      private readonly IReportValueDataSourceFactory reportValueDataSourceFactory;

      public TimerRecurrenceValuesService(IReportValueDataSourceFactory reportValueDataSourceFactory)
      {
         this.reportValueDataSourceFactory = reportValueDataSourceFactory;
      }

      /// <summary>
      /// Returns a new list on every call. Rows appear in the order each builder adds them, and for
      /// every recognised kind the recurrence-kind row comes first.
      /// </summary>
      public IList<IReportValueDataSource> CreateValues(ITimerRecurrence timerRecurrence)
      {
         switch (timerRecurrence.SelectedRecurrence)
         {
            case TimerRecurrenceEnum.Once:
               return CreateNoRecurence(timerRecurrence);
            case TimerRecurrenceEnum.Day:
               return CreateDailyRecurence(timerRecurrence);
            case TimerRecurrenceEnum.Week:
               return CreateWeeklyRecurence(timerRecurrence);
            case TimerRecurrenceEnum.Month:
               return CreateMonthlyRecurence(timerRecurrence);
            case TimerRecurrenceEnum.Year:
               return CreateYearlyRecurence(timerRecurrence);
            case TimerRecurrenceEnum.Periodic:
               return CreatePeriodicRecurence(timerRecurrence);
            // Any SelectedRecurrence value not listed above yields an empty list rather than an
            // error, so callers get no recurrence rows at all.
            default:
               return new List<IReportValueDataSource>();
         }
      }

      /// <summary>
      /// Builds two rows: the kind and the date. The date is formatted with the "d" format string,
      /// and when Date is null the value handed to the factory is null.
      /// </summary>
      private IList<IReportValueDataSource> CreateNoRecurence(ITimerRecurrence timerRecurrence)
      {
         return new List<IReportValueDataSource>
         {
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrence, ReportingResource.TimersRecurrenceOnce),
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceDate, timerRecurrence.Date?.ToString("d"))
         };
      }

      /// <summary>
      /// The repeat row reads as the DayPeriodic number, a space and the days resource, so
      /// DayPeriodic 3 gives "3" followed by that word.
      /// </summary>
      private IList<IReportValueDataSource> CreateDailyRecurence(ITimerRecurrence timerRecurrence)
      {
         return new List<IReportValueDataSource>
         {
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrence, ReportingResource.TimersRecurrenceDaily),
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceRepeatEvery,
            $"{timerRecurrence.DayPeriodic} {ReportingResource.TimersRecurrenceDays}")
         };
      }

      private IList<IReportValueDataSource> CreateWeeklyRecurence(ITimerRecurrence timerRecurrence)
      {
         // WeekDays is read by index, with Monday at 0 through Sunday at 6, so it must hold at
         // least seven entries. Unset days pass an empty string, which the helper skips, leaving
         // only the selected days in week order. With Monday and Thursday set, the text is those
         // two abbreviations joined by a single comma with no spaces; with none set, it is empty.
         var sb = new StringBuilder();
         AppendCommaSeparatedList(sb, timerRecurrence.WeekDays[0] ? ReportingResource.TimersRecurrenceWeekDayAbbreviationMonday : string.Empty);
         AppendCommaSeparatedList(sb, timerRecurrence.WeekDays[1] ? ReportingResource.TimersRecurrenceWeekDayAbbreviationTuesday : string.Empty);
         AppendCommaSeparatedList(sb, timerRecurrence.WeekDays[2] ? ReportingResource.TimersRecurrenceWeekDayAbbreviationWednesday : string.Empty);
         AppendCommaSeparatedList(sb, timerRecurrence.WeekDays[3] ? ReportingResource.TimersRecurrenceWeekDayAbbreviationThursday : string.Empty);
         AppendCommaSeparatedList(sb, timerRecurrence.WeekDays[4] ? ReportingResource.TimersRecurrenceWeekDayAbbreviationFriday : string.Empty);
         AppendCommaSeparatedList(sb, timerRecurrence.WeekDays[5] ? ReportingResource.TimersRecurrenceWeekDayAbbreviationSaturday : string.Empty);
         AppendCommaSeparatedList(sb, timerRecurrence.WeekDays[6] ? ReportingResource.TimersRecurrenceWeekDayAbbreviationSunday : string.Empty);
         
         return new List<IReportValueDataSource>
         {
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrence, ReportingResource.TimersRecurrenceWeekly),
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceWeekdays, $"{sb}"),
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceRepeatEvery,
                                                $"{timerRecurrence.WeekPeriodic} {ReportingResource.TimersRecurrenceWeeks}")
         };
      }

      /// <summary>
      /// Appends a comma before value only when the builder already holds text, so the first kept
      /// value gets no leading comma. Null or empty values leave the builder unchanged.
      /// </summary>
      private void AppendCommaSeparatedList(StringBuilder stringBuilder, string value)
      {
         if (!string.IsNullOrEmpty(value)) stringBuilder.Append(stringBuilder.Length > 0 ? "," : string.Empty).Append(value);
      }

      private IList<IReportValueDataSource> CreateMonthlyRecurence(ITimerRecurrence timerRecurrence)
      {
         var reportValueDataSources = new List<IReportValueDataSource>
         {
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrence, ReportingResource.TimersRecurrenceMonthly)
         };
         // The weekday form is chosen only when WeekDays is non-null and at least one flag is
         // true. A null array or all-false flags fall through to the fixed-day form below, and
         // both forms add three rows after the kind row.
         if (timerRecurrence.WeekDays?.Any(weekDay => weekDay) == true)
         {
            reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceDayOrWeekday, ReportingResource.TimersRecurrenceTriggerOnDayOfWeek));
            // Here Day is the ordinal of the weekday within the month. For Day 2 with Tuesday set,
            // the text is the at-every resource, then "2." and the Tuesday name.
            reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceDayOfWeek, $"{ReportingResource.TimersRecurrenceAtEvery} {timerRecurrence.Day}. {GetWeekDayFromRecurrence(timerRecurrence)}"));
            reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceRepeatEvery,
                                                                           $"{timerRecurrence.MonthPeriodic} {ReportingResource.TimersRecurrenceMonth}"));
            return reportValueDataSources;
         }
         
         // In this form Day is the day of the month, shown as the bare number.
         reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceDayOrWeekday, ReportingResource.TimersRecurrenceTriggerAtDay));
         reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceAtDay, $"{timerRecurrence.Day}"));
         reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceRepeatEvery,
                                                                        $"{timerRecurrence.MonthPeriodic} {ReportingResource.TimersRecurrenceMonth}"));
         return reportValueDataSources;
      }

      /// <summary>
      /// Mirrors the monthly builder but ends with a month-name row instead of a repeat interval,
      /// so neither yearly form reports how often it repeats.
      /// </summary>
      private IList<IReportValueDataSource> CreateYearlyRecurence(ITimerRecurrence timerRecurrence)
      {
         var reportValueDataSources = new List<IReportValueDataSource>
         {
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrence, ReportingResource.TimersRecurrenceYearly)
         };
         if (timerRecurrence.WeekDays?.Any(weekDay => weekDay) == true)
         {
            reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceDayOrWeekday, ReportingResource.TimersRecurrenceTriggerOnDayOfWeek));
            reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceDayOfWeek, $"{ReportingResource.TimersRecurrenceAtEvery} {timerRecurrence.Day}. {GetWeekDayFromRecurrence(timerRecurrence)}"));
            reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceAtMonth, GetMonthFromRecurrence(timerRecurrence)));
            return reportValueDataSources;
         }
         
         reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceDayOrWeekday, ReportingResource.TimersRecurrenceTriggerAtDay));
         reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceAtDay, $"{timerRecurrence.Day}"));
         reportValueDataSources.Add(reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceAtMonth, GetMonthFromRecurrence(timerRecurrence)));
         return reportValueDataSources;
      }

      /// <summary>
      /// Returns the name of the first set flag in Monday-to-Sunday order, so when several days are
      /// set only the earliest appears. With none set, the result is an empty string.
      /// </summary>
      private string GetWeekDayFromRecurrence(ITimerRecurrence timerRecurrence)
      {
         if(timerRecurrence.WeekDays[0])
            return ReportingResource.TimersRecurrenceWeekDayMonday;
         
         if(timerRecurrence.WeekDays[1])
            return ReportingResource.TimersRecurrenceWeekDayTuesday;
         
         if(timerRecurrence.WeekDays[2])
            return ReportingResource.TimersRecurrenceWeekDayWednesday;
         
         if(timerRecurrence.WeekDays[3])
            return ReportingResource.TimersRecurrenceWeekDayThursday;
         
         if(timerRecurrence.WeekDays[4])
            return ReportingResource.TimersRecurrenceWeekDayFriday;
         
         if(timerRecurrence.WeekDays[5])
            return ReportingResource.TimersRecurrenceWeekDaySaturday;
         
         return timerRecurrence.WeekDays[6] 
                   ? ReportingResource.TimersRecurrenceWeekDaySunday 
                   : string.Empty;
      }

      /// <summary>
      /// Month is zero-based: 0 maps to January and 11 to December. Any other value, including
      /// negatives or 12, gives an empty string, which produces a month row with no text.
      /// </summary>
      private string GetMonthFromRecurrence(ITimerRecurrence timerRecurrence)
      {
         if (timerRecurrence.Month == 0)
            return ReportingResource.TimersRecurrenceMonthJanuary;
         
         if (timerRecurrence.Month == 1)
            return ReportingResource.TimersRecurrenceMonthFebruary;
         
         if (timerRecurrence.Month == 2)
            return ReportingResource.TimersRecurrenceMonthMarch;
         
         if (timerRecurrence.Month == 3)
            return ReportingResource.TimersRecurrenceMonthApril;
         
         if (timerRecurrence.Month == 4)
            return ReportingResource.TimersRecurrenceMonthMay;
         
         if (timerRecurrence.Month == 5)
            return ReportingResource.TimersRecurrenceMonthJune;
         
         if (timerRecurrence.Month == 6)
            return ReportingResource.TimersRecurrenceMonthJuly;
         
         if (timerRecurrence.Month == 7)
            return ReportingResource.TimersRecurrenceMonthAugust;
         
         if (timerRecurrence.Month == 8)
            return ReportingResource.TimersRecurrenceMonthSeptember;
         
         if (timerRecurrence.Month == 9)
            return ReportingResource.TimersRecurrenceMonthOctober;
         
         if (timerRecurrence.Month == 10)
            return ReportingResource.TimersRecurrenceMonthNovember;
         
         return timerRecurrence.Month == 11 
                   ? ReportingResource.TimersRecurrenceMonthDecember 
                   : string.Empty;
      }

      /// <summary>
      /// The interval is formatted with the "c" format string and followed by a space and the
      /// display-time resource. When Interval is null, the null-conditional yields null, which
      /// concatenation treats as empty, so the value is just a space and that resource.
      /// </summary>
      private IList<IReportValueDataSource> CreatePeriodicRecurence(ITimerRecurrence timerRecurrence)
      {
         return new List<IReportValueDataSource>
         {
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrence, ReportingResource.TimersRecurrencePeriodic),
            reportValueDataSourceFactory.Create(ReportingResource.TimersRecurrenceTimeInterval,
                                                timerRecurrence.Interval?.ToString(@"c") + " " + ReportingResource.TimersRecurrenceDisplayTime)
         };
      }
   }
}
