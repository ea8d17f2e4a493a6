/*
 * Contract for a view model that edits one timer configuration: it exposes the configuration,
 * bindable properties for type, recurrence, validity, times, offsets, periods, weekdays and
 * occurrences, label texts, option arrays and a save command. It raises property change
 * notifications and reports validation errors through INotifyDataErrorInfo, and UpdateFromModel
 * pulls values back from the bound model.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Universal;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.ConfigurationHost
{
   public interface ITimerConfigurationHost : INotifyPropertyChanged, INotifyDataErrorInfo
   {
      string IntervalTimeText { get; }

      ITimerConfiguration TimerConfiguration { get; }

      RelayCommand SaveTimerCommand { get; }

      bool IsPointInTime { get; }

      int Day { get; set; }
      /// <summary>
      /// Untyped System.Array values, paired with SelectedTimerType and SelectedTimerRecurrence
      /// below.
      /// </summary>
      Array TimerTypes { get; }
      Array TimerRecurrences { get; }
      string TimeAbbreviationLabelText { get; }
      TimerTypeEnum SelectedTimerType { get; set; }
      TimerRecurrenceEnum SelectedTimerRecurrence { get; set; }
      TimerValidityEnum SelectedTimerValidity { get; set; }
      /// <summary>
      /// Both offset directions are read-only here, unlike the other selections, so they can't be
      /// set through this interface.
      /// </summary>
      TimerOffsetDirectionEnum SelectedTimerOffsetStartDirection { get; }
      TimerOffsetDirectionEnum SelectedTimerOffsetEndDirection { get; }
      DateTime StartTime { get; set; }
      DateTime ValidityBegin { get; set; }
      DateTime ValidityEnd { get; set; }
      DateTime EndTime { get; set; }
      /// <summary>
      /// Offsets are carried as DateTime values, like the interval time, rather than as TimeSpan.
      /// </summary>
      DateTime StartOffset { get; set; }
      DateTime EndOffset { get; set; }
      int DayPeriodic { get; set; }
      int WeekPeriodic { get; set; }
      int MonthPeriodic { get; set; }
      DateTime OnceDate { get; set; }
      DateTime IntervalTime { get; set; }
      bool WeekdaysMonday { get; set; }
      bool WeekdaysTuesday { get; set; }
      bool WeekdaysWednesday { get; set; }
      bool WeekdaysThursday { get; set; }
      bool WeekdaysFriday { get; set; }
      bool WeekdaysSaturday { get; set; }
      bool WeekdaysSunday { get; set; }
      int Occurrences { get; set; }
      string StartTimeLabelText { get; }
      string MondayAbbreviation { get; set; }
      string TuesdayAbbreviation { get; set; }
      string WednesdayAbbreviation { get; set; }
      string ThursdayAbbreviation { get; set; }
      string FridayAbbreviation { get; set; }
      string SaturdayAbbrevation { get; set; }
      string SundayAbbreviation { get; set; }
      bool IsWeekDayModeSelected { get; set; }
      string ReadableTimerConfiguration { get; }
      /// <summary>
      /// An int, as with SelectedMonthIndex, rather than a DayOfWeek value.
      /// </summary>
      int SelectedWeekDay{ get; set; }
      string DayOrDayOfWeekLabelText { get; }
      IEnumerable<string> DayList { get; }
      IEnumerable<string> MonthList { get; }
      int SelectedMonthIndex { get; set; }
      /// <summary>
      /// Nullable, so either bound may be left unset.
      /// </summary>
      DateTime? AtEarliest { get; set; }
      DateTime? AtLatest { get; set; }
      bool RandomTimeFunction { get; set; }
      /// <summary>
      /// Read-only capability flag, next to the settable RandomTimeFunction.
      /// </summary>
      bool SupportsRandomTimeFunction { get; }

      /// <summary>
      /// Refreshes the set parameter values of the view from the view's bind model
      /// </summary>
      void UpdateFromModel();

      /// <summary>
      /// Clears the exit values and exit delays this timer's scene data points hold.
      /// </summary>
      void SetExitDelayValuesNull();
   }
}
