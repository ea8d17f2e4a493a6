using System;
using System.Linq;
using System.Linq.Expressions;
using Sollemex.GdsChannels.Common;
using Sollemex.GdsChannels.Properties;
using Sollemex.GdsChannels.Timer.Models;
using Microsoft.Practices.Prism.Mvvm;

namespace Sollemex.GdsChannels.Timer.ViewModels
{
    /// <summary>
    /// View model for a yearly timer that runs either on a fixed day of a month or on the nth
    /// weekday of a month.
    /// </summary>
    public class YearTimerType : BindableBase, ITimerType
    {
        private readonly ITimerViewModel timerViewModel;
        private bool? isDayOfWeekEnabled;
        private bool? isDayOfYearEnabled;
        private YearlyTimeInterval model;

        /// <summary>
        /// Initializes a new instance of the <see cref="YearTimerType" /> class.
        /// </summary>
        /// <param name="timerViewModel">The timer view model.</param>
        public YearTimerType(ITimerViewModel timerViewModel)
        {
            this.timerViewModel = timerViewModel;
            Name = Resources.TimerTypeYear;

            // A new yearly interval defaults to the first of January.
            Model = this.timerViewModel.Model.Recurrence as YearlyTimeInterval ??
                    new YearlyTimeInterval
                    {
                        Day = 1,
                        Month = 1
                    };

            SyncWithModel();
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is day of week enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is day of week enabled; otherwise, <c>false</c>.
        /// </value>
        public bool? IsDayOfWeekEnabled
        {
            get { return isDayOfWeekEnabled; }

            set
            {
                if (SetProperty(ref isDayOfWeekEnabled, value))
                {
                    if (value == true)
                    {
                        // Cleared through the field to keep the two options mutually exclusive
                        // without re-entering the other setter and saving twice.
                        isDayOfYearEnabled = false;
                        SetInterval();
                        Parent.SaveTimer();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is day of year enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is day of year enabled; otherwise, <c>false</c>.
        /// </value>
        public bool? IsDayOfYearEnabled
        {
            get { return isDayOfYearEnabled; }

            set
            {
                if (SetProperty(ref isDayOfYearEnabled, value))
                {
                    if (value == true)
                    {
                        // Mirrors the weekday option: the field is cleared directly so only one
                        // save happens.
                        isDayOfWeekEnabled = false;
                        SetInterval();
                        Parent.SaveTimer();
                    }
                }
            }
        }

        /// <inheritdoc />
        public ITimeInterval Model
        {
            get { return model; }

            // Throws InvalidCastException if given any interval other than a yearly one.
            set { model = (YearlyTimeInterval) value; }
        }

        /// <inheritdoc />
        public string Name { get; set; }

        /// <inheritdoc />
        public ITimerViewModel Parent
        {
            get { return timerViewModel; }
        }

        /// <summary>
        /// Syncs the view model properties with the model.
        /// </summary>
        public void SyncWithModel()
        {
            // A fixed date is stored with every weekday flag true, so any false flag means the
            // weekday-in-month form.
            var dayOfWeekEnabled = isDayOfWeekEnabled = model.Weekdays.Contains(false);
            isDayOfYearEnabled = !dayOfWeekEnabled;

            RaisePropertyChanged(() => IsDayOfYearEnabled);
            RaisePropertyChanged(() => IsDayOfWeekEnabled);
        }

        /// <inheritdoc />
        public void ReadValuesFromViewModel()
        {
            SetInterval();
        }

        private void SetInterval()
        {
            // Both forms take the month from the parent's date.
            model.Month = Parent.DateTime.Month;
            if (IsDayOfYearEnabled != null && IsDayOfYearEnabled.Value)
            {
                model.Day = Parent.DateTime.Day;
                // All flags true marks the fixed-date form, matching the test in SyncWithModel.
                ResetWeek(true);
            }
            if (IsDayOfWeekEnabled != null && IsDayOfWeekEnabled.Value)
            {
                ResetWeek(false);
                // Converts DayOfWeek to the Monday-first index used by the weekday array.
                var weekDayForGdsChannel = Parent.DateTime.DayOfWeek.GetWeekDayForGdsChannel();
                model.Weekdays[weekDayForGdsChannel] = true;
                // Day becomes the week of the month, rounded up: day 14 gives 2, day 15 gives 3.
                model.Day = Parent.DateTime.Day/7 + (Parent.DateTime.Day%7 == 0 ? 0 : 1);
            }
        }

        private void ResetWeek(bool value)
        {
            for (var i = 0; i < model.Weekdays.Length; i++)
            {
                model.Weekdays[i] = value;
            }
        }
    }
}
