using System.Linq.Expressions;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.GdsChannels.Properties;
using Sollemex.GdsChannels.Timer.Models;

namespace Sollemex.GdsChannels.Timer.ViewModels
{
    /// <summary>
    /// The viewmodel which represent the week timer type.
    /// </summary>
    public class WeekTimerType : ViewModelBase, ITimerType
    {
        private readonly ITimerViewModel timerViewModel;
        private bool isFriday;
        private bool isMonday;
        private bool isSaturday;
        private bool isSunday;
        private bool isThursday;
        private bool isTuesday;
        private bool isWednesday;
        private WeeklyTimeInterval model;
        private int weekPeriodic;

        /// <summary>
        /// Initializes a new instance of the <see cref="WeekTimerType"/> class.
        /// </summary>
        /// <param name="timerViewModel">The view model.</param>
        public WeekTimerType(ITimerViewModel timerViewModel)
        {
            this.timerViewModel = timerViewModel;
            Name = Resources.TimerTypeWeek;

            // A timer whose recurrence is not weekly gets a fresh weekly interval repeating every
            // week, so switching type does not reuse a yearly model.
            Model = this.timerViewModel.Model.Recurrence as WeeklyTimeInterval ??
                    new WeeklyTimeInterval
                    {
                        WeekPeriodic = 1
                    };

            // Fills the backing fields and raises change notifications without going through the
            // setters, so loading never triggers a save.
            SyncWithModel();
        }

        /// <summary>
        /// Gets the monday abbreviation.
        /// </summary>
        public string MondayAbbreviation
        {
            get { return Resources.WeekDayAbbreviationMonday; }
        }

        /// <summary>
        /// Gets the tuesday abbreviation.
        /// </summary>
        public string TuesdayAbbreviation
        {
            get { return Resources.WeekDayAbbreviationTuesday; }
        }

        /// <summary>
        /// Gets the wednesday abbreviation.
        /// </summary>
        public string WednesdayAbbreviation
        {
            get { return Resources.WeekDayAbbreviationWednesday; }
        }

        /// <summary>
        /// Gets the thursday abbreviation.
        /// </summary>
        /// <value>
        /// The thursday abbreviation.
        /// </value>
        public string ThursdayAbbreviation
        {
            get { return Resources.WeekDayAbbreviationThursday; }
        }

        /// <summary>
        /// Gets the friday abbreviation.
        /// </summary>
        /// <value>
        /// The friday abbreviation.
        /// </value>
        public string FridayAbbreviation
        {
            get { return Resources.WeekDayAbbreviationFriday; }
        }

        /// <summary>
        /// Gets the saturday abbrevation.
        /// </summary>
        /// <value>
        /// The saturday abbrevation.
        /// </value>
        public string SaturdayAbbrevation
        {
            get { return Resources.WeekDayAbbreviationSaturday; }
        }

        /// <summary>
        /// Gets the sunday abbreviation.
        /// </summary>
        /// <value>
        /// The sunday abbreviation.
        /// </value>
        public string SundayAbbreviation
        {
            get { return Resources.WeekDayAbbreviationSunday; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is friday.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is friday; otherwise, <c>false</c>.
        /// </value>
        public bool IsFriday
        {
            get { return isFriday; }

            set
            {
                if (SetProperty(ref isFriday, value, "IsFriday"))
                {
                    // Weekdays is indexed Monday = 0 through Sunday = 6; Friday is slot 4.
                    model.Weekdays[4] = isFriday;
                    // Every effective change is persisted at once; SetProperty returns false for
                    // an unchanged value, so re-setting the same value does not save.
                    Parent.SaveTimer();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is monday.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is monday; otherwise, <c>false</c>.
        /// </value>
        public bool IsMonday
        {
            get { return isMonday; }

            set
            {
                if (SetProperty(ref isMonday, value, "IsMonday"))
                {
                    // Monday is slot 0 of the weekday array.
                    model.Weekdays[0] = isMonday;
                    Parent.SaveTimer();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is saturday.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is saturday; otherwise, <c>false</c>.
        /// </value>
        public bool IsSaturday
        {
            get { return isSaturday; }

            set
            {
                if (SetProperty(ref isSaturday, value, "IsSaturday"))
                {
                    // Saturday is slot 5.
                    model.Weekdays[5] = isSaturday;
                    Parent.SaveTimer();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is sunday.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is sunday; otherwise, <c>false</c>.
        /// </value>
        public bool IsSunday
        {
            get { return isSunday; }

            set
            {
                if (SetProperty(ref isSunday, value, "IsSunday"))
                {
                    // Sunday is the last slot, 6, unlike DayOfWeek where Sunday is 0.
                    model.Weekdays[6] = isSunday;
                    Parent.SaveTimer();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is thursday.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is thursday; otherwise, <c>false</c>.
        /// </value>
        public bool IsThursday
        {
            get { return isThursday; }

            set
            {
                if (SetProperty(ref isThursday, value, "IsThursday"))
                {
                    // Thursday is slot 3.
                    model.Weekdays[3] = isThursday;
                    Parent.SaveTimer();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is tuesday.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is tuesday; otherwise, <c>false</c>.
        /// </value>
        public bool IsTuesday
        {
            get { return isTuesday; }

            set
            {
                if (SetProperty(ref isTuesday, value, "IsTuesday"))
                {
                    // Tuesday is slot 1.
                    model.Weekdays[1] = isTuesday;
                    Parent.SaveTimer();
                }
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether this instance is wednesday.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is wednesday; otherwise, <c>false</c>.
        /// </value>
        public bool IsWednesday
        {
            get { return isWednesday; }

            set
            {
                if (SetProperty(ref isWednesday, value, "IsWednesday"))
                {
                    // Wednesday is slot 2.
                    model.Weekdays[2] = isWednesday;
                    Parent.SaveTimer();
                }
            }
        }

        /// <summary>
        /// Gets or sets the model.
        /// </summary>
        public ITimeInterval Model
        {
            get { return model; }

            // Throws InvalidCastException if given any interval other than a weekly one.
            set { model = (WeeklyTimeInterval) value; }
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the parent.
        /// </summary>
        public ITimerViewModel Parent
        {
            get { return timerViewModel; }
        }

        /// <summary>
        /// Gets or sets the repeat count.
        /// </summary>
        public int RepeatCount
        {
            get { return weekPeriodic; }

            set
            {
                // The value is taken as entered; the range is not checked here before it is
                // written to the model.
                if (SetProperty(ref weekPeriodic, value, "RepeatCount"))
                {
                    model.WeekPeriodic = weekPeriodic;
                    Parent.SaveTimer();
                }
            }
        }

        /// <summary>
        /// Syncs the view model properties with the model.
        /// </summary>
        public void SyncWithModel()
        {
            // Writes fields directly so the setters do not save while the view is being refreshed
            // from the model.
            weekPeriodic = model.WeekPeriodic;
            isMonday = model.Weekdays[0];
            isTuesday = model.Weekdays[1];
            isWednesday = model.Weekdays[2];
            isThursday = model.Weekdays[3];
            isFriday = model.Weekdays[4];
            isSaturday = model.Weekdays[5];
            isSunday = model.Weekdays[6];


            RaisePropertyChanged(() => RepeatCount);
            RaisePropertyChanged(() => IsMonday);
            RaisePropertyChanged(() => IsTuesday);
            RaisePropertyChanged(() => IsWednesday);
            RaisePropertyChanged(() => IsThursday);
            RaisePropertyChanged(() => IsFriday);
            RaisePropertyChanged(() => IsSaturday);
            RaisePropertyChanged(() => IsSunday);
        }

        /// <summary>
        /// Weekly values are written to the model as each setter runs, so there is nothing left to
        /// read back.
        /// </summary>
        public void ReadValuesFromViewModel()
        {
        }
    }
}
