/*
 * Mirrors one timer configuration (its type, recurrence and validity) into bindable properties,
 * validates the entered times and dates, and writes edits back into the model on command. Data
 * comes in through UpdateFromModel and its three Update methods. The constructor runs these once,
 * and property observers rerun them whenever the model's Recurrence, Type or Validity changes.
 * Data goes out through SaveTimerCommand: the view passes a string key naming what changed, and
 * SaveTimerConfiguration copies that one value into the model, fills defaults when a mode
 * switches, and commits through a change controller from the service factory. Validation errors
 * live in ErrorsContainer and block saves of the affected values, while support for the
 * random-time option is looked up asynchronously after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows.Threading;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.DataClasses;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.ConfigurationHost
{
    #region

    using Resources = Selsatia.Sollemex.Resources.Resources;

    #endregion

    public class TimerConfigurationHost
        : ValidatableBindableBase, ITimerConfigurationHost
    {
        #region Fields

        /// <summary>
        /// Creates the change controllers that commit each saved edit against the parent channel
        /// under a change-log key.
        /// </summary>
        private readonly IFunctionalChannelServiceFactory serviceFactory;
        /// <summary>
        /// Channel that owns the timer; it is passed to every change controller, used to find the
        /// physical device, and checked for being a switch time set when exits are cleared.
        /// </summary>
        private readonly IChannelModel parentChannelModel;
        /// <summary>
        /// Turns the timer configuration into the text held in ReadableTimerConfiguration.
        /// </summary>
        private readonly Interfaces.ITimerConfigurationInfo timerConfigurationInfo;

        /// <summary>
        /// Backing fields for the seven weekday check boxes, Monday first, matching indexes 0 to 6
        /// of the model's WeekDays array.
        /// </summary>
        private bool weekdaysMonday;
        private bool weekdaysTuesday;
        private bool weekdaysWednesday;
        private bool weekdaysThursday;
        private bool weekdaysFriday;
        private bool weekdaysSaturday;
        private bool weekdaysSunday;

        /// <summary>
        /// The validation helpers read these backing fields directly, so a check always sees the
        /// value just stored, before any change notification.
        /// </summary>
        private DateTime validityEnd;
        private DateTime validityBegin;
        private TimerValidityEnum selectedTimerValidity;

        /// <summary>
        /// Start and end of a time range; only their TimeOfDay is compared or saved, and the date
        /// part is ignored.
        /// </summary>
        private DateTime startTime;
        private DateTime endTime;

        /// <summary>
        /// Optional bounds for sun-based timers; null means no bound and skips the ordering check.
        /// </summary>
        private DateTime? atearliest;
        private DateTime? atlatest;

        /// <summary>
        /// Types that fire at a single moment. The array is nullable so Contains can take the
        /// model's nullable SelectedType; a null type is not in the list, so IsPointInTime is then
        /// false.
        /// </summary>
        private static readonly TimerTypeEnum?[] PointInTimeValues
            = { TimerTypeEnum.PointInTime, TimerTypeEnum.Dawn, TimerTypeEnum.Dusk };

        /// <summary>
        /// Every TimerTypeEnum value not in PointInTimeValues, offered when the timer covers a span
        /// of time.
        /// </summary>
        private static readonly Array TimeFrameValues
            = Enum.GetValues(typeof(TimerTypeEnum)).Cast<TimerTypeEnum>().Where(
                tt => !PointInTimeValues.Contains(tt)).ToArray();

        /// <summary>
        /// All recurrence values; point-in-time timers get this list without Periodic.
        /// </summary>
        private static readonly TimerRecurrenceEnum[] AllTimerRecurrences
            = Enum.GetValues(typeof(TimerRecurrenceEnum)).Cast<TimerRecurrenceEnum>().ToArray();

        /// <summary>
        /// All supported lists.
        /// </summary>
        public IEnumerable<String> DayList { get; } = new List<string>
            {
                Resources.WeekDayMonday, Resources.WeekDayTuesday, Resources.WeekDayWednesday,
                Resources.WeekDayThursday, Resources.WeekDayFriday, Resources.WeekDaySaturday,
                Resources.WeekDaySunday
            };

        /// <summary>
        /// Localized month names in calendar order; a position in this list is what
        /// SelectedMonthIndex holds.
        /// </summary>
        public IEnumerable<String> MonthList { get; } = new List<string>
            {
                Resources.MonthJanuary, Resources.MonthFebruary , Resources.MonthMarch,
                Resources.MonthApril, Resources.MonthMay, Resources.MonthJune,
                Resources.MonthJuly, Resources.MonthAugust, Resources.MonthSeptember,
                Resources.MonthOctober, Resources.MonthNovember, Resources.MonthDezember
            };

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Stores the dependencies, registers observers so later changes of the model's Recurrence,
        /// Type or Validity reload the matching view state, and loads all three once. The observers
        /// are registered before the first load. The feature check starts last and is not awaited,
        /// so the constructor returns before SupportsRandomTimeFunction is known.
        /// </summary>
        public TimerConfigurationHost(IChannelModel parentChannelModel, ITimerConfiguration timerConfiguration,
            IFunctionalChannelServiceFactory serviceFactory,
            Interfaces.ITimerConfigurationInfo timerConfigurationInfo,
            IRepositoryFactory repositoryFactory, IAvailableDevicePackageCollection availableDevicePackageCollection,
            IFeatureService featureService, IDispatcher dispatcherWrapper)
        {
            this.parentChannelModel = parentChannelModel;
            this.serviceFactory = serviceFactory;
            TimerConfiguration = timerConfiguration;
            this.timerConfigurationInfo = timerConfigurationInfo;
            // The command parameter must be a string key naming the edited value, as matched in
            // SaveTimerConfiguration.
            SaveTimerCommand = new RelayCommand(SaveTimerConfiguration);
            PropertyObserverFactory.CreateStatic(timerConfiguration, () => timerConfiguration.Recurrence,
                _ => UpdateTimerRecurrence()).Register(this);
            PropertyObserverFactory.CreateStatic(timerConfiguration, () => timerConfiguration.Type,
                _ => UpdateTimerType()).Register(this);
            PropertyObserverFactory.CreateStatic(timerConfiguration, () => timerConfiguration.Validity,
                _ => UpdateTimerValidity()).Register(this);

            // Runs after the observers exist, so the view model starts from the model's current
            // values.
            UpdateFromModel();

            // These are plain auto-properties with no change notification, so they are set here
            // before any view binds to them.
            MondayAbbreviation = Resources.WeekDayAbbreviationMonday;
            TuesdayAbbreviation = Resources.WeekDayAbbreviationTuesday;
            WednesdayAbbreviation = Resources.WeekDayAbbreviationWednesday;
            ThursdayAbbreviation = Resources.WeekDayAbbreviationThursday;
            FridayAbbreviation = Resources.WeekDayAbbreviationFriday;
            SaturdayAbbrevation = Resources.WeekDayAbbreviationSaturday;
            SundayAbbreviation = Resources.WeekDayAbbreviationSunday;

            // Started without awaiting; the constructor does not wait for the package and feature
            // lookups.
            AsyncInitialization(repositoryFactory,availableDevicePackageCollection,featureService,dispatcherWrapper).ConfigureAwait(false);
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Model that SaveTimerConfiguration edits directly; its Recurrence, Type and Validity
        /// properties are observed.
        /// </summary>
        public ITimerConfiguration TimerConfiguration { get; }

        public RelayCommand SaveTimerCommand { get; }

        public string IntervalTimeText => Properties.Resources.IntervalTimeText;

        /// <summary>
        /// Clears the exit values and exit delays of this timer's configurations in the scene data points of its
        /// switch time set (the report shows exits for time ranges only); called when IsPointInTime changes.
        /// </summary>
        public void SetExitDelayValuesNull()
        {
            // Only switch time sets carry scene data points; any other parent leaves nothing to
            // clear.
            if (!(parentChannelModel is ISwitchTimeSetModel switchTimeSet))
            {
                return;
            }

            // Configurations are matched across all scene data points by the timer's Index, so
            // every entry belonging to this timer is cleared, not only the first.
            foreach (var configuration in switchTimeSet.SceneDataPoints.SelectMany(dataPoint => dataPoint.SceneDataPointConfigurations)
                         .Where(configuration => configuration.Index == TimerConfiguration.Index))
            {
                configuration.ExitValue = null;
                configuration.ExitDelay = null;
            }
        }

        /// <summary>
        /// True for PointInTime, Dawn and Dusk; false when no type is set.
        /// </summary>
        public bool IsPointInTime => PointInTimeValues.Contains(TimerConfiguration?.Type?.SelectedType);

        /// <summary>
        /// Type choices stay within the current family; the pre-selection keys in
        /// SaveTimerConfiguration set a type from the other family.
        /// </summary>
        public Array TimerTypes => IsPointInTime ? PointInTimeValues : TimeFrameValues;

        /// <summary>
        /// A new array is built on each read. Because the list depends on IsPointInTime,
        /// UpdateTimerType raises its change through the dispatcher.
        /// </summary>
        public Array TimerRecurrences => IsPointInTime ? AllTimerRecurrences.Where(
            recurence => recurence != TimerRecurrenceEnum.Periodic).ToArray() : AllTimerRecurrences;

        /// <summary>
        /// Zero-based weekday index, Monday being 0, used when a monthly or yearly timer fires on
        /// one weekday. The SingleWeekDaySelectedIndexChanged save turns it into a WeekDays array
        /// with a single true entry.
        /// </summary>
        public Int32 SelectedWeekDay
        {
            get => Get<Int32>();
            set => Set(value);
        }

        /// <summary>
        /// Zero-based index into MonthList. The model stores the month one-based, so 3 (March)
        /// loads as 2 and is saved back as 2 + 1.
        /// </summary>
        public Int32 SelectedMonthIndex
        {
            get => Get<Int32>();
            set => Set(value);
        }


        public String TimeAbbreviationLabelText => Resources.TimeAbbreviationLabelText;

        /// <summary>
        /// The rules for both the start/end times and the earliest/latest bounds depend on the
        /// type, so all four are rechecked whenever it changes.
        /// </summary>
        public TimerTypeEnum SelectedTimerType
        {
            get => Get<TimerTypeEnum>();
            set
            {
                Set(value);
                ValidateTimerTimes(() => StartTime);
                ValidateTimerTimes(() => EndTime);
                ValidateTimerAtEarliestLatest(() => AtEarliest);
                ValidateTimerAtEarliestLatest(() => AtLatest);
            }
        }

        /// <summary>
        /// Held only in the view model until the SelectedRecurrenceChanged save copies it.
        /// </summary>
        public TimerRecurrenceEnum SelectedTimerRecurrence
        {
            get => Get<TimerRecurrenceEnum>();
            set => Set(value);
        }

        /// <summary>
        /// The ordering rule applies only in BeginToEnd mode, so changing the mode rechecks begin
        /// and end. It also re-raises both changes so the view refreshes the error state on both
        /// dates.
        /// </summary>
        public TimerValidityEnum SelectedTimerValidity
        {
            get => selectedTimerValidity;
            set
            {
                selectedTimerValidity = value;
                ValidateValidityBeginAndEnd(() => ValidityBegin);
                ValidateValidityBeginAndEnd(() => ValidityEnd);
                RaisePropertyChanged();
                RaisePropertyChanged(() => ValidityBegin);
                RaisePropertyChanged(() => ValidityEnd);
            }
        }

        /// <summary>
        /// Validates only this property; an error earlier put on EndTime stays until EndTime is
        /// validated again.
        /// </summary>
        public DateTime StartTime
        {
            get => startTime;
            set
            {
                startTime = value;
                ValidateTimerTimes(() => StartTime);
                RaisePropertyChanged();
            }
        }

        public DateTime EndTime
        {
            get => endTime;
            set
            {
                endTime = value;
                ValidateTimerTimes(() => EndTime);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Offset from the sun event, carried as a DateTime so a time picker can bind it; only
        /// TimeOfDay is saved.
        /// </summary>
        public DateTime StartOffset
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        public DateTime EndOffset
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        /// <summary>
        /// Read straight from the model, with the enum's default when no type is set;
        /// UpdateTimerType raises its change after a reload.
        /// </summary>
        public TimerOffsetDirectionEnum SelectedTimerOffsetStartDirection =>
            TimerConfiguration?.Type?.Direction ?? default;

        public TimerOffsetDirectionEnum SelectedTimerOffsetEndDirection =>
            TimerConfiguration?.Type?.EndDirection ?? default;

        /// <summary>
        /// Validated on every set; the ordering rule compares only the time of day.
        /// </summary>
        public DateTime? AtEarliest
        {
            get => atearliest;
            set
            {
                atearliest = value;
                ValidateTimerAtEarliestLatest(() => AtEarliest);
                RaisePropertyChanged();
            }
        }

        public DateTime? AtLatest
        {
            get => atlatest;
            set
            {
                atlatest = value;
                ValidateTimerAtEarliestLatest(() => AtLatest);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Stays false until the asynchronous feature check reports otherwise; the setter is
        /// private, so only AsyncInitialization changes it.
        /// </summary>
        public Boolean SupportsRandomTimeFunction { get => Get<Boolean>(); private set => Set(value); }

        /// <summary>
        /// Copied to the model only by the RandomTimeFunction save key.
        /// </summary>
        public Boolean RandomTimeFunction
        {
            get => Get<Boolean>();
            set => Set(value);
        }

        /// <summary>
        /// Repeat every N days, loaded as 1 when the model has no value. WeekPeriodic and
        /// MonthPeriodic work the same way for weeks and months.
        /// </summary>
        public int DayPeriodic
        {
            get => Get<Int32>();
            set => Set(value);
        }

        public int WeekPeriodic
        {
            get => Get<Int32>();
            set => Set(value);
        }

        public int MonthPeriodic
        {
            get => Get<Int32>();
            set => Set(value);
        }

        /// <summary>
        /// Date of a one-time run; only the Date part is saved.
        /// </summary>
        public DateTime OnceDate
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        /// <summary>
        /// Interval of a periodic run, carried as a DateTime so a time picker can bind it; only
        /// TimeOfDay is saved.
        /// </summary>
        public DateTime IntervalTime
        {
            get => Get<DateTime>();
            set => Set(value);
        }

        /// <summary>
        /// Set by the view; a save compares all seven days against the model before committing.
        /// </summary>
        public Boolean WeekdaysMonday
        {
            get => weekdaysMonday;
            set
            {
                weekdaysMonday = value;
                RaisePropertyChanged();
            }
        }

        public Boolean WeekdaysTuesday
        {
            get => weekdaysTuesday;
            set
            {
                weekdaysTuesday = value;
                RaisePropertyChanged();
            }
        }

        public Boolean WeekdaysWednesday
        {
            get => weekdaysWednesday;
            set
            {
                weekdaysWednesday = value;
                RaisePropertyChanged();
            }
        }

        public Boolean WeekdaysThursday
        {
            get => weekdaysThursday;
            set
            {
                weekdaysThursday = value;
                RaisePropertyChanged();
            }
        }

        public Boolean WeekdaysFriday
        {
            get => weekdaysFriday;
            set
            {
                weekdaysFriday = value;
                RaisePropertyChanged();
            }
        }

        public Boolean WeekdaysSaturday
        {
            get => weekdaysSaturday;
            set
            {
                weekdaysSaturday = value;
                RaisePropertyChanged();
            }
        }

        public Boolean WeekdaysSunday
        {
            get => weekdaysSunday;
            set
            {
                weekdaysSunday = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Day of the month for monthly and yearly timers; 1 when the model has none.
        /// </summary>
        public Int32 Day
        {
            get => Get<Int32>();
            set => Set(value);
        }

        /// <summary>
        /// Begin and end of validity; only their dates are saved and compared.
        /// </summary>
        public DateTime ValidityBegin
        {
            get => validityBegin;
            set
            {
                validityBegin = value;
                ValidateValidityBeginAndEnd(() => ValidityBegin);
                RaisePropertyChanged();
            }
        }

        public DateTime ValidityEnd
        {
            get => validityEnd;
            set
            {
                validityEnd = value;
                ValidateValidityBeginAndEnd(() => ValidityEnd);
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Run count used in Occurrences validity mode; 1 when unset.
        /// </summary>
        public Int32 Occurrences
        {
            get => Get<Int32>();
            set => Set(value);
        }

        /// <summary>
        /// True when the model holds a WeekDays array and false in day-number mode.
        /// DayOrDayOfWeekLabelText depends on this value, so its change is raised too.
        /// </summary>
        public Boolean IsWeekDayModeSelected
        {
            get => Get<Boolean>();
            set
            {
                Set(value);
                this.RaisePropertyChanged(() => DayOrDayOfWeekLabelText);
            }
        }

        /// <summary>
        /// Only PointInTime uses the "at" label; every other type, including Dawn and Dusk, and a
        /// missing type use the "from" label.
        /// </summary>
        public String StartTimeLabelText
        {
            get
            {
                if (TimerConfiguration?.Type == null)
                    return Properties.Resources.TimerConfigurationTimeFrom;
                return TimerConfiguration.Type.SelectedType.Equals(TimerTypeEnum.PointInTime)
                    ? Properties.Resources.TimerConfigurationTimeAt
                    : Properties.Resources.TimerConfigurationTimeFrom;
            }
        }

        public String DayOrDayOfWeekLabelText => IsWeekDayModeSelected
            ? Properties.Resources.DayOrDayOfWeekLabelDayOfWeek
            : Properties.Resources.DayOrDayOfWeekLabelDay;

        public String MondayAbbreviation { get; set; }

        public String TuesdayAbbreviation { get; set; }

        public String WednesdayAbbreviation { get; set; }

        public String ThursdayAbbreviation { get; set; }

        public String FridayAbbreviation { get; set; }

        public String SaturdayAbbrevation { get; set; }

        public String SundayAbbreviation { get; set; }

        /// <summary>
        /// Refreshed at the end of each Update method, so it follows every reload.
        /// </summary>
        public String ReadableTimerConfiguration { get; private set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Each step skips itself when its part of the model is null and ends by refreshing
        /// ReadableTimerConfiguration, so a full load rebuilds that text up to three times.
        /// </summary>
        public void UpdateFromModel()
        {
            UpdateTimerType();
            UpdateTimerRecurrence();
            UpdateTimerValidity();
        }

        /// <summary>
        /// Raises the change by hand because the setter is a plain auto-property.
        /// </summary>
        private void UpdateReadableTimerConfiguration()
        {
            ReadableTimerConfiguration = timerConfigurationInfo.GetReadableTimerConfiguration(TimerConfiguration);
            RaisePropertyChanged(() => ReadableTimerConfiguration);
        }

        private void UpdateTimerType()
        {
            if (TimerConfiguration.Type != null)
            {
                //Timer Type
                SelectedTimerType = TimerConfiguration.Type.SelectedType;
                // These derived properties depend on the type and have no setters, so their
                // changes are raised here.
                RaisePropertyChanged(() => IsPointInTime);
                RaisePropertyChanged(() => TimerTypes);
                RaisePropertyChanged(() => StartTimeLabelText);

                //Start and end time
                ErrorsContainer.ClearErrors(() => StartTime);
                ErrorsContainer.ClearErrors(() => EndTime);
                // Old errors were cleared just above. Each setter then validates itself, but
                // StartTime is checked while EndTime still holds its previous value.
                StartTime = DateTimeSpanConverter.ConvertToDateTime(TimerConfiguration.Type.Time);
                EndTime = DateTimeSpanConverter.ConvertToDateTime(TimerConfiguration.Type.EndTime);
                // Rechecks with both new values; loading 09:00 to 17:00 over an old end of 08:00
                // would otherwise leave a stale error on StartTime.
                ValidateTimerTimes(() => StartTime);

                //Offset
                StartOffset = DateTimeSpanConverter.ConvertToDateTime(TimerConfiguration.Type.Offset);
                // The directions have no setters, so only their changes are raised after the
                // offsets load.
                RaisePropertyChanged(() => SelectedTimerOffsetStartDirection);
                EndOffset = DateTimeSpanConverter.ConvertToDateTime(TimerConfiguration.Type.EndOffset);
                RaisePropertyChanged(() => SelectedTimerOffsetEndDirection);

                //At earliest and At latest
                ErrorsContainer.ClearErrors(() => AtEarliest);
                ErrorsContainer.ClearErrors(() => AtLatest);
                // Null stays null, meaning no bound; each setter validates its bound against the
                // other.
                AtEarliest = DateTimeSpanConverter.ConvertToNullAbleDateTime(
                    TimerConfiguration.Type.AtEarliest);
                AtLatest = DateTimeSpanConverter.ConvertToNullAbleDateTime(TimerConfiguration.Type.AtLatest);

                RandomTimeFunction = TimerConfiguration.Type.RandomTimeFunction;

                // Queued on the dispatcher at background priority instead of raised inline, so the
                // recurrence list refreshes after the current UI work.
                Dispatch.Action(()=> { RaisePropertyChanged(nameof(TimerRecurrences));}, DispatcherPriority.Background,true);

                UpdateReadableTimerConfiguration();
            }
        }

        private void UpdateTimerRecurrence()
        {
            // Missing values are shown with defaults (today, every 1 day or week, day 1) without
            // being written to the model.
            if (TimerConfiguration.Recurrence != null)
            {
                //Timer Recurrence
                SelectedTimerRecurrence = TimerConfiguration.Recurrence.SelectedRecurrence;
                OnceDate = TimerConfiguration.Recurrence.Date ?? DateTime.Now.Date;
                IntervalTime = DateTimeSpanConverter.ConvertToDateTime(TimerConfiguration.Recurrence.Interval);
                DayPeriodic = TimerConfiguration.Recurrence.DayPeriodic ?? 1;
                WeekPeriodic = TimerConfiguration.Recurrence.WeekPeriodic ?? 1;
                // WeekDays must hold at least seven entries, Monday first. The fields are set
                // directly and the seven changes are raised afterwards.
                if (TimerConfiguration.Recurrence.WeekDays != null)
                {
                    weekdaysMonday = TimerConfiguration.Recurrence.WeekDays[0];
                    weekdaysTuesday = TimerConfiguration.Recurrence.WeekDays[1];
                    weekdaysWednesday = TimerConfiguration.Recurrence.WeekDays[2];
                    weekdaysThursday = TimerConfiguration.Recurrence.WeekDays[3];
                    weekdaysFriday = TimerConfiguration.Recurrence.WeekDays[4];
                    weekdaysSaturday = TimerConfiguration.Recurrence.WeekDays[5];
                    weekdaysSunday = TimerConfiguration.Recurrence.WeekDays[6];
                    RaisePropertyChanged(() => WeekdaysMonday);
                    RaisePropertyChanged(() => WeekdaysTuesday);
                    RaisePropertyChanged(() => WeekdaysWednesday);
                    RaisePropertyChanged(() => WeekdaysThursday);
                    RaisePropertyChanged(() => WeekdaysFriday);
                    RaisePropertyChanged(() => WeekdaysSaturday);
                    RaisePropertyChanged(() => WeekdaysSunday);
                }

                Day = TimerConfiguration.Recurrence.Day ?? 1;

                MonthPeriodic = TimerConfiguration.Recurrence.MonthPeriodic ?? 1;

                int? month = TimerConfiguration.Recurrence.Month;
                // The month is one-based in the model; no month shows index 0.
                SelectedMonthIndex = month.HasValue ? month.Value - 1 : default;

                // A WeekDays array selects weekday mode; null selects day-number mode.
                IsWeekDayModeSelected = TimerConfiguration.Recurrence.WeekDays != null;

                // For monthly and yearly timers, picks SelectedWeekDay from the first true weekday
                // in the model.
                SelectedWeekdayIndexFromWeekDayBoolean();
                UpdateReadableTimerConfiguration();
            }
        }

        private void UpdateTimerValidity()
        {
            if (TimerConfiguration.Validity != null)
            {
                //Timer Validity
                SelectedTimerValidity = TimerConfiguration.Validity.SelectedValidity;
                // Unset values are shown as 1 and today's date without being written to the model.
                Occurrences = TimerConfiguration.Validity.Occurrences ?? 1;
                ErrorsContainer.ClearErrors(() => ValidityBegin);
                ErrorsContainer.ClearErrors(() => ValidityEnd);
                // Errors were cleared just above. Each date setter validates against the other
                // date's current value, and ValidityEnd is checked against the new ValidityBegin.
                ValidityBegin = TimerConfiguration.Validity.Begin ?? DateTime.Now.Date;
                ValidityEnd = TimerConfiguration.Validity.End ?? DateTime.Now.Date;
                // Rechecks ValidityBegin once both dates are current, since it was first checked
                // against the old end.
                ValidateValidityBeginAndEnd(() => ValidityBegin);

                UpdateReadableTimerConfiguration();
            }
        }

        #endregion

        #region Save logic

        /// <summary>
        /// Handles SaveTimerCommand; the parameter names the edited value, and a non-string
        /// parameter does nothing. Each case copies that one value into the model and picks a
        /// change-log key. A change controller built from the key and the timer name then commits
        /// against the parent channel. Cases return early, creating no controller, when the value
        /// already equals the model or the property has validation errors.
        /// </summary>
        private void SaveTimerConfiguration(object propertyName)
        {
            if (propertyName is string changedProperty)
            {
                // The timer name is the only parameter passed with the change-log key.
                string[] changedPropertyParameter = { TimerConfiguration.Name };
                string timerSettingChangedText;
                switch (changedProperty)
                {
                    // Type switches always commit, even to the current type, and fill in any
                    // values the new type needs.
                    case "TimerTypePreSelectionPointInTime":
                        timerSettingChangedText = "ChangeLogTimerSettingTypeChanged";
                        TimerConfiguration.Type.SelectedType = TimerTypeEnum.PointInTime;
                        SetDefaultValuesAfterSwitchingTimerType();
                        break;
                    case "TimerTypePreSelectionPeriodOfTime":
                        timerSettingChangedText = "ChangeLogTimerSettingTypeChanged";
                        TimerConfiguration.Type.SelectedType = TimerTypeEnum.TimeRange;
                        SetDefaultValuesAfterSwitchingTimerType();
                        break;
                    case "TimerTypeSelection":
                        timerSettingChangedText = "ChangeLogTimerSettingTypeChanged";
                        TimerConfiguration.Type.SelectedType = SelectedTimerType;
                        SetDefaultValuesAfterSwitchingTimerType();
                        break;
                    case "StartTime":
                        // Skips when unchanged or invalid; otherwise both ends are written, so the
                        // stored pair is the one just validated.
                        if (TimerConfiguration.Type.Time.Equals(StartTime.TimeOfDay) ||
                            ErrorsContainer.GetErrors(() => StartTime).Any())
                            return;
                        timerSettingChangedText = "ChangeLogTimerSettingStartTimeChanged";
                        TimerConfiguration.Type.Time = StartTime.TimeOfDay;
                        TimerConfiguration.Type.EndTime = EndTime.TimeOfDay;
                        break;
                    case "EndTime":
                        if (TimerConfiguration.Type.EndTime.Equals(EndTime.TimeOfDay) ||
                            ErrorsContainer.GetErrors(() => EndTime).Any())
                            return;
                        timerSettingChangedText = "ChangeLogTimerSettingEndTimeChanged";
                        TimerConfiguration.Type.Time = StartTime.TimeOfDay;
                        TimerConfiguration.Type.EndTime = EndTime.TimeOfDay;
                        break;
                    case "StartOffset":
                        // Offsets have no validation, so only an unchanged value is skipped.
                        if (TimerConfiguration.Type.Offset.Equals(StartOffset.TimeOfDay)) return;
                        timerSettingChangedText = "ChangeLogTimerSettingStartOffsetChanged";
                        TimerConfiguration.Type.Offset = StartOffset.TimeOfDay;
                        break;
                    case "EndOffset":
                        if (TimerConfiguration.Type.EndOffset.Equals(EndOffset.TimeOfDay)) return;
                        timerSettingChangedText = "ChangeLogTimerSettingEndOffsetChanged";
                        TimerConfiguration.Type.EndOffset = EndOffset.TimeOfDay;
                        break;
                    // Direction cases always commit, even when that direction is already set.
                    case "StartOffsetDirectionBefore":
                        timerSettingChangedText = "ChangeLogTimerSettingStartOffsetDirectionChanged";
                        TimerConfiguration.Type.Direction = TimerOffsetDirectionEnum.Before;
                        break;
                    case "StartOffsetDirectionAfter":
                        timerSettingChangedText = "ChangeLogTimerSettingStartOffsetDirectionChanged";
                        TimerConfiguration.Type.Direction = TimerOffsetDirectionEnum.After;
                        break;
                    case "EndOffsetDirectionBefore":
                        timerSettingChangedText = "ChangeLogTimerSettingEndOffsetDirectionChanged";
                        TimerConfiguration.Type.EndDirection = TimerOffsetDirectionEnum.Before;
                        break;
                    case "EndOffsetDirectionAfter":
                        timerSettingChangedText = "ChangeLogTimerSettingEndOffsetDirectionChanged";
                        TimerConfiguration.Type.EndDirection = TimerOffsetDirectionEnum.After;
                        break;
                    // Switching recurrence fills defaults for the new mode and may clear WeekDays.
                    case "SelectedRecurrenceChanged":
                        timerSettingChangedText = "ChangeLogTimerSettingSelectedRecurrenceChanged";
                        TimerConfiguration.Recurrence.SelectedRecurrence = SelectedTimerRecurrence;
                        SetDefaultValuesAfterSwitchingRecurrence();
                        break;
                    case "TimeInterval":
                        if (TimerConfiguration.Recurrence.Interval.Equals(IntervalTime.TimeOfDay))return;
                        timerSettingChangedText = "ChangeLogTimerSettingTimeIntervalChanged";
                        TimerConfiguration.Recurrence.Interval = IntervalTime.TimeOfDay;
                        break;
                    case "OnceDateChanged":
                        // Nullable Equals returns false when the model has no date, so the first
                        // save always commits.
                        if (TimerConfiguration.Recurrence.Date.Equals(OnceDate.Date)) return;
                        timerSettingChangedText = "ChangeLogTimerSettingTimeOnceDateChanged";
                        TimerConfiguration.Recurrence.Date = OnceDate.Date;
                        break;
                    case "DayPeriodicChanged":
                        if (TimerConfiguration.Recurrence.DayPeriodic.Equals(DayPeriodic)) return;
                        timerSettingChangedText = "ChangeLogTimerSettingDayPeriodicChanged";
                        TimerConfiguration.Recurrence.DayPeriodic = DayPeriodic;
                        break;
                    case "WeekPeriodicChanged":
                        if (TimerConfiguration.Recurrence.WeekPeriodic.Equals(WeekPeriodic)) return;
                        timerSettingChangedText = "ChangeLogTimerSettingWeekPeriodicChanged";
                        TimerConfiguration.Recurrence.WeekPeriodic = WeekPeriodic;
                        break;
                    case "MonthPeriodicChanged":
                        if (TimerConfiguration.Recurrence.MonthPeriodic.Equals(MonthPeriodic)) return;
                        timerSettingChangedText = "ChangeLogTimerSettingMonthPeriodicChanged";
                        TimerConfiguration.Recurrence.MonthPeriodic = MonthPeriodic;
                        break;
                    case "DayChanged":
                        if (TimerConfiguration.Recurrence.Day.Equals(Day)) return;
                        timerSettingChangedText = "ChangeLogTimerSettingDayChanged";
                        TimerConfiguration.Recurrence.Day = Day;
                        break;
                    case "YearlyMonthChanged":
                        // Compares one-based, so index 0 is compared against month 1.
                        if (TimerConfiguration.Recurrence.Month.Equals(SelectedMonthIndex + 1)) return;
                        timerSettingChangedText = "ChangeLogTimerSettingYearlyMonthChanged";
                        TimerConfiguration.Recurrence.Month = SelectedMonthIndex + 1;
                        break;
                    case "WeekdaysMonday":
                    case "WeekdaysTuesday":
                    case "WeekdaysWednesday":
                    case "WeekdaysThursday":
                    case "WeekdaysFriday":
                    case "WeekdaysSaturday":
                    case "WeekdaysSunday":
                        // Ignored in day-number mode (WeekDays null) or when no box differs from
                        // the stored array; otherwise all seven are stored as a new array.
                        if (TimerConfiguration.Recurrence.WeekDays == null || !AnyWeekdayChanged()) return;
                        timerSettingChangedText = "ChangeLogTimerSettingWeekdaysChanged";
                        TimerConfiguration.Recurrence.WeekDays = new[]
                            { WeekdaysMonday, WeekdaysTuesday, WeekdaysWednesday, WeekdaysThursday, WeekdaysFriday, WeekdaysSaturday, WeekdaysSunday };
                        break;
                    case "SingleWeekDaySelectedIndexChanged":
                        // Replaces the array with exactly one true entry, so SelectedWeekDay 2
                        // gives Wednesday only; SelectedWeekDay must be 0 to 6. This case always
                        // commits.
                        TimerConfiguration.Recurrence.WeekDays = new bool[7];
                        TimerConfiguration.Recurrence.WeekDays[SelectedWeekDay] = true;
                        timerSettingChangedText = "ChangeLogSingleWeekDaySelectedIndexChanged";
                        break;
                    case "SelectedValidityChanged":
                        timerSettingChangedText = "ChangeLogTimerSettingSelectedValidityChanged";
                        TimerConfiguration.Validity.SelectedValidity = SelectedTimerValidity;
                        SetDefaultValuesAfterSwitchingValidity();
                        break;
                    case "ValidityOccurrencesChanged":
                        if (TimerConfiguration.Validity.Occurrences.Equals(Occurrences)) return;
                        timerSettingChangedText = "ChangeLogTimerSettingValidityOccurrencesChanged";
                        TimerConfiguration.Validity.Occurrences = Occurrences;
                        break;
                    case "ValidityBeginChanged":
                        // Uses the string overload of GetErrors; the skip check and the paired
                        // write follow the StartTime case.
                        if (TimerConfiguration.Validity.Begin.Equals(ValidityBegin.Date) ||
                            ErrorsContainer.GetErrors(nameof(ValidityBegin)).Any()) return;
                        timerSettingChangedText = "ChangeLogTimerSettingValidityBeginChanged";
                        TimerConfiguration.Validity.Begin = ValidityBegin.Date;
                        TimerConfiguration.Validity.End = ValidityEnd.Date;
                        break;
                    case "ValidityEndChanged":
                        if (TimerConfiguration.Validity.End.Equals(ValidityEnd.Date) ||
                            ErrorsContainer.GetErrors(nameof(ValidityEnd)).Any()) return;
                        timerSettingChangedText = "ChangeLogTimerSettingValidityEndChanged";
                        TimerConfiguration.Validity.End = ValidityEnd.Date;
                        TimerConfiguration.Validity.Begin = ValidityBegin.Date;
                        break;
                    case "DayOrWeekSelection":
                        timerSettingChangedText = "ChangeLogTimerSettingDayOrWeekSelection";
                        // Day-number mode drops the weekday array; weekday mode resets the day to
                        // 1 and starts with Monday only.
                        if (IsWeekDayModeSelected == false)
                        {
                            TimerConfiguration.Recurrence.WeekDays = null;
                        }
                        else
                        {
                            TimerConfiguration.Recurrence.Day = 1;
                            TimerConfiguration.Recurrence.WeekDays = new[] { true, false, false, false, false, false, false };
                        }

                        break;
                    case nameof(AtEarliest):
                        // Two null bounds compare equal, so saving an unchanged empty bound does
                        // nothing; both bounds are written together.
                        if (TimerConfiguration.Type.AtEarliest.Equals(AtEarliest?.TimeOfDay) ||
                            ErrorsContainer.GetErrors(() => AtEarliest).Any()) return;
                        timerSettingChangedText = "ChangeLogTimerSettingAtEarliest";
                        TimerConfiguration.Type.AtEarliest = AtEarliest?.TimeOfDay;
                        TimerConfiguration.Type.AtLatest = AtLatest?.TimeOfDay;
                        break;
                    // Reset keys always commit and clear only one bound, with no validation in
                    // this path.
                    case "ResetAtEarliest":
                        timerSettingChangedText = "ChangeLogTimerSettingResetAtEarliest";
                        TimerConfiguration.Type.AtEarliest = null;
                        break;
                    case nameof(AtLatest):
                        if (TimerConfiguration.Type.AtLatest.Equals(AtLatest?.TimeOfDay) ||
                            ErrorsContainer.GetErrors(() => AtLatest).Any()) return;
                        timerSettingChangedText = "ChangeLogTimerSettingAtLatest";
                        TimerConfiguration.Type.AtEarliest = AtEarliest?.TimeOfDay;
                        TimerConfiguration.Type.AtLatest = AtLatest?.TimeOfDay;
                        break;
                    case "ResetAtLatest":
                        timerSettingChangedText = "ChangeLogTimerSettingResetAtLatest";
                        TimerConfiguration.Type.AtLatest = null;
                        break;
                    // Always commits; the check box value is copied as is.
                    case nameof(RandomTimeFunction):
                        timerSettingChangedText = "ChangeLogTimerSettingRandomTimeFunction";
                        TimerConfiguration.Type.RandomTimeFunction = RandomTimeFunction;
                        break;
                    // Any key not listed throws, so every key the view sends needs a case here.
                    default:
                        throw new NotImplementedException(
                            $"This '{changedProperty}' save condition is not implemented");
                }

                // Reached only when a case hit break; the controller is disposed right after
                // UpdateModel.
                using (var changeTontroller = serviceFactory.Create(timerSettingChangedText,
                    changedPropertyParameter))
                {
                    changeTontroller.UpdateModel(parentChannelModel);
                }
            }
        }


        #endregion

        #region private helper methods

        /// <summary>
        /// Stops at the first day that differs from the model; the indexes follow the Monday-first
        /// layout.
        /// </summary>
        private bool AnyWeekdayChanged()
        {
            return WeekdayChanged(0, WeekdaysMonday) ||
                WeekdayChanged(1, WeekdaysTuesday) ||
                WeekdayChanged(2, WeekdaysWednesday) ||
                WeekdayChanged(3, WeekdaysThursday) ||
                WeekdayChanged(4, WeekdaysFriday) ||
                WeekdayChanged(5, WeekdaysSaturday) ||
                WeekdayChanged(6, WeekdaysSunday);
        }

        /// <summary>
        /// Precondition: WeekDays is non-null and has at least index + 1 entries.
        /// </summary>
        private bool WeekdayChanged(int index, bool weekDayActive)
        {
            return !TimerConfiguration.Recurrence.WeekDays[index].Equals(weekDayActive);
        }

        /// <summary>
        /// Fills only the values the chosen type needs that are still unset, so existing times and
        /// offsets survive a switch. Times default to the current hour and minute with seconds
        /// zero: at 14:37:52, both ends of a new time range become 14:37:00. Offsets default to
        /// zero before the sun event.
        /// </summary>
        private void SetDefaultValuesAfterSwitchingTimerType()
        {
            switch (TimerConfiguration.Type.SelectedType)
            {
                case TimerTypeEnum.PointInTime:
                    if (!TimerConfiguration.Type.Time.HasValue)
                    {
                        TimerConfiguration.Type.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
                    }

                    break;
                case TimerTypeEnum.Dawn:
                case TimerTypeEnum.Dusk:
                    if (!TimerConfiguration.Type.Offset.HasValue)
                    {
                        TimerConfiguration.Type.Offset = TimeSpan.Zero;
                        TimerConfiguration.Type.Direction = TimerOffsetDirectionEnum.Before;
                    }

                    break;
                case TimerTypeEnum.TimeRange:
                    if (!TimerConfiguration.Type.Time.HasValue)
                    {
                        TimerConfiguration.Type.Time = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
                    }


                    if (!TimerConfiguration.Type.EndTime.HasValue)
                    {
                        TimerConfiguration.Type.EndTime = new TimeSpan(DateTime.Now.Hour, DateTime.Now.Minute, 0);
                    }

                    break;
                // These types need both a start and an end offset, each defaulting independently.
                case TimerTypeEnum.DuskTillDawn:
                case TimerTypeEnum.DawnTillDusk:

                    if (!TimerConfiguration.Type.Offset.HasValue)
                    {
                        TimerConfiguration.Type.Offset = TimeSpan.Zero;
                        TimerConfiguration.Type.Direction = TimerOffsetDirectionEnum.Before;
                    }

                    if (!TimerConfiguration.Type.EndOffset.HasValue)
                    {
                        TimerConfiguration.Type.EndOffset = TimeSpan.Zero;
                        TimerConfiguration.Type.EndDirection = TimerOffsetDirectionEnum.Before;
                    }

                    break;
            }
        }

        /// <summary>
        /// Fills unset values for the new recurrence. Once gets today and Periodic a one-minute
        /// interval. Day and Week get an every-1 period, and Week also gets Monday to Friday when
        /// no days are set. Month and Year get day 1 plus either an every-1 month or month 1. Day,
        /// Month and Year clear WeekDays, which puts monthly and yearly timers into day-number
        /// mode.
        /// </summary>
        private void SetDefaultValuesAfterSwitchingRecurrence()
        {
            switch (TimerConfiguration.Recurrence.SelectedRecurrence)
            {
                case TimerRecurrenceEnum.Once:
                    if (!TimerConfiguration.Recurrence.Date.HasValue)
                    {
                        TimerConfiguration.Recurrence.Date = DateTime.Now.Date;
                    }

                    break;
                case TimerRecurrenceEnum.Periodic:
                    if (!TimerConfiguration.Recurrence.Interval.HasValue)
                    {
                        TimerConfiguration.Recurrence.Interval = new TimeSpan(0, 1, 0);
                    }

                    break;
                case TimerRecurrenceEnum.Day:
                    if (!TimerConfiguration.Recurrence.DayPeriodic.HasValue)
                    {
                        TimerConfiguration.Recurrence.DayPeriodic = 1;
                    }

                    TimerConfiguration.Recurrence.WeekDays = null;
                    break;
                case TimerRecurrenceEnum.Week:
                    if (!TimerConfiguration.Recurrence.WeekPeriodic.HasValue)
                    {
                        TimerConfiguration.Recurrence.WeekPeriodic = 1;
                    }

                    if (TimerConfiguration.Recurrence.WeekDays == null)
                    {
                        TimerConfiguration.Recurrence.WeekDays = new[] { true, true, true, true, true, false, false };
                    }

                    break;
                case TimerRecurrenceEnum.Month:
                    if (!TimerConfiguration.Recurrence.Day.HasValue)
                    {
                        TimerConfiguration.Recurrence.Day = 1;
                    }

                    if (!TimerConfiguration.Recurrence.MonthPeriodic.HasValue)
                    {
                        TimerConfiguration.Recurrence.MonthPeriodic = 1;
                    }

                    TimerConfiguration.Recurrence.WeekDays = null;
                    break;
                case TimerRecurrenceEnum.Year:
                    if (!TimerConfiguration.Recurrence.Day.HasValue)
                    {
                        TimerConfiguration.Recurrence.Day = 1;
                    }

                    if (!TimerConfiguration.Recurrence.Month.HasValue)
                    {
                        TimerConfiguration.Recurrence.Month = 1;
                    }

                    TimerConfiguration.Recurrence.WeekDays = null;
                    break;
            }
        }

        /// <summary>
        /// Fills unset dates with today and an unset count with 1; values already set are kept.
        /// </summary>
        private void SetDefaultValuesAfterSwitchingValidity()
        {
            switch (TimerConfiguration.Validity.SelectedValidity)
            {
                case TimerValidityEnum.Begin:
                    if (!TimerConfiguration.Validity.Begin.HasValue)
                    {
                        TimerConfiguration.Validity.Begin = DateTime.Now.Date;
                    }

                    break;
                case TimerValidityEnum.End:
                    if (!TimerConfiguration.Validity.End.HasValue)
                    {
                        TimerConfiguration.Validity.End = DateTime.Now.Date;
                    }

                    break;
                case TimerValidityEnum.BeginToEnd:
                    if (!TimerConfiguration.Validity.Begin.HasValue)
                    {
                        TimerConfiguration.Validity.Begin = DateTime.Now.Date;
                    }

                    if (!TimerConfiguration.Validity.End.HasValue)
                    {
                        TimerConfiguration.Validity.End = DateTime.Now.Date;
                    }

                    break;
                case TimerValidityEnum.Occurrences:
                    if (!TimerConfiguration.Validity.Occurrences.HasValue)
                    {
                        TimerConfiguration.Validity.Occurrences = 1;
                    }

                    break;
            }
        }

        /// <summary>
        /// Works only for monthly and yearly recurrences that have a WeekDays array, and takes the
        /// first true index, so false, true, true selects 1 (Tuesday). With no true entry,
        /// SelectedWeekDay keeps its value.
        /// </summary>
        private void SelectedWeekdayIndexFromWeekDayBoolean()
        {
            if (TimerConfiguration.Recurrence.SelectedRecurrence == TimerRecurrenceEnum.Month ||
                TimerConfiguration.Recurrence.SelectedRecurrence == TimerRecurrenceEnum.Year)
            {
                if (TimerConfiguration?.Recurrence?.WeekDays != null)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        if (TimerConfiguration.Recurrence.WeekDays[i])
                        {
                            SelectedWeekDay = i;
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears and re-evaluates the error on the given property only. Only TimeRange is checked,
        /// and the start must not be later than the end: 08:00 to 18:00 and 10:00 to 10:00 pass,
        /// while 18:00 to 08:00 fails.
        /// </summary>
        private void ValidateTimerTimes(Expression<Func<DateTime>> timeProperty)
        {
            ErrorsContainer.ClearErrors(timeProperty);
            if (SelectedTimerType.Equals(TimerTypeEnum.TimeRange) && startTime.TimeOfDay > endTime.TimeOfDay)
            {
                ErrorsContainer.SetErrors(timeProperty,
                    new List<string>
                        { Resources.TimerValidationTimePeriodInconsistant });
            }
        }

        /// <summary>
        /// Clears the given property, then checks only when both bounds are set. Dawn, Dusk and
        /// DawnTillDusk need the earliest bound strictly before the latest. DuskTillDawn runs
        /// across midnight, so it needs the earliest bound strictly after the latest: 22:00 and
        /// 06:00 pass, while 06:00 and 22:00 fail. Equal bounds fail for all four types, and other
        /// types are never flagged.
        /// </summary>
        private void ValidateTimerAtEarliestLatest(Expression<Func<DateTime?>> property)
        {
            ErrorsContainer.ClearErrors(property);

            if (SelectedTimerType.Equals(TimerTypeEnum.Dawn) ||
                SelectedTimerType.Equals(TimerTypeEnum.Dusk) ||
                SelectedTimerType.Equals(TimerTypeEnum.DawnTillDusk))
                if (atearliest != null && atlatest != null)
                    if (atearliest.Value.TimeOfDay >= atlatest.Value.TimeOfDay)
                    {
                        ErrorsContainer.SetErrors(property,
                            new List<string>
                                { Resources.TimerValidationTimeAtEarliestAtLatestInconsistant });
                    }

            if (SelectedTimerType.Equals(TimerTypeEnum.DuskTillDawn) && atearliest != null &&
                atlatest != null)
                if (atearliest.Value.TimeOfDay <= atlatest.Value.TimeOfDay)
                {
                    ErrorsContainer.SetErrors(property,
                        new List<string>
                            { Resources.TimerValidationTimeAtEarliestAtLatestInconsistant });
                }
        }

        /// <summary>
        /// The list is built once, so Any and SetErrors do not rerun the iterator; errors go only
        /// on the given property.
        /// </summary>
        private void ValidateValidityBeginAndEnd(Expression<Func<DateTime>> property)
        {
            ErrorsContainer.ClearErrors(property);
            IEnumerable<string> errorList = GetValidityBeginAndEndErrorStrings().ToList();
            if (errorList.Any())
            {
                ErrorsContainer.SetErrors(property, errorList);
            }
        }

        /// <summary>
        /// Yields at most one message, only in BeginToEnd mode when the end is before the begin;
        /// the same day for both passes.
        /// </summary>
        private IEnumerable<string> GetValidityBeginAndEndErrorStrings()
        {
            if (SelectedTimerValidity == TimerValidityEnum.BeginToEnd && validityEnd < validityBegin)
            {
                yield return Properties.Resources.ValidationValidityBeginAndEndDateError;
            }
        }


        #endregion

        /// <summary>
        /// Looks up the device package of the channel's physical device and asks whether it offers
        /// randomized time. If there is no physical device, or no package for its PackageId,
        /// SupportsRandomTimeFunction stays false. The repository is disposed when the lookup ends.
        /// </summary>
        private async Task AsyncInitialization(IRepositoryFactory repositoryFactory,
            IAvailableDevicePackageCollection availableDevicePackageCollection, IFeatureService featureService,
            IDispatcher dispatcherWrapper)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                IPhysicalDeviceModel physicalDevice = repository.GetParent<IPhysicalDeviceModel>(parentChannelModel);
                if (physicalDevice != null)
                {
                    // The collection must be initialized before it is indexed by PackageId.
                    await availableDevicePackageCollection.InitializeAsync();
                    IPackageDeviceModel packageDeviceModel =
                        ((IDevicePackageCollectionQueryContained<IPackageDeviceModel>)availableDevicePackageCollection)[
                            physicalDevice.PackageId];
                    if(packageDeviceModel!=null)
                    {
                        bool isFeatureAvailable = await featureService.IsFeatureAvailable(
                            packageDeviceModel, FeatureEnum.RandomizedTime).ConfigureAwait(false);
                        // The feature await uses ConfigureAwait(false), so the result is passed
                        // through the dispatcher before the bound property is set.
                        dispatcherWrapper.Action(()=>SupportsRandomTimeFunction = isFeatureAvailable);
                    }
                }
            }
        }
    }
}
