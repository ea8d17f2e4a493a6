/*
 * Connects a timer channel's TimerModel to the editing UI. Choices for recurrence, validity,
 * repeat on/off and picker date-time are written into the model, and each setter that changes a
 * value saves the model at once through a new repository. Changes made on the model itself go the
 * other way: they re-run HandleRecurrenceChange and HandleValidityChange, which pick the matching
 * UI type and write backing fields directly, so no save is triggered. Data points are shown
 * through a synced view-model collection, and a value edit stores an invariant-culture string and
 * saves. A five-minute timer keeps the picker time aligned with periodic recurrences.
 */
namespace Sollemex.GdsChannels.Timer.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Windows.Data;

    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.FeatureToggles;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Mvvm;

    using Autofac;

    using Sollemex.GdsChannels.Common;
    using Sollemex.GdsChannels.Common.ViewModels;
    using Sollemex.GdsChannels.Timer.Models;
    using Sollemex.GdsChannels.Properties;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// The timer view model.
    /// </summary>
    public sealed class TimerViewModel : GdsChannelViewModelBase<TimerModel>, IDataErrorInfo, ITimerViewModel
    {
        /// <summary>
        /// Retrieve all timer channels function.
        /// </summary>
        private static readonly Func<IGdsChannelRepositoryService, IDeviceModel, IEnumerable<IChannelModel>> RetrieveAllChannels = (channelRepositoryService, deviceModel) => channelRepositoryService.GetTimerChannels(deviceModel);

        /// <summary>
        /// Called by CreateDataPointViewModel to build one view model per data point reference of
        /// Model.DataPoints.
        /// </summary>
        private readonly Func<EntityReference<IDataPointModel>, IBasicDataPointViewModel> dataPointViewModelFactory;

        /// <summary>
        /// The data point view models.
        /// </summary>
        private readonly ObservableSyncedViewModelCollection<DataPointValueModel, IBasicDataPointViewModel> dataPointViewModels;

        /// <summary>
        /// The only repeat type once.
        /// </summary>
        private readonly OnceTimeInterval once;

        /// <summary>
        /// Validity put on the model whenever repeat is switched off; it is never replaced
        /// afterwards.
        /// </summary>
        private readonly OpenEndTimerValidity openEnd;

        /// <summary>
        /// Used by SaveTimer, which creates and disposes a fresh repository for each save.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// Backing field that HandleValidityChange, AdaptTimerTypeService and
        /// UpdateDateTimePickerTime write directly and then raise the change, so these updates
        /// bypass the setter and do not save.
        /// </summary>
        private DateTime dateTime;

        /// <summary>
        /// Also written directly by HandleRecurrenceChange: true only when a recurrence type
        /// matched and its model is not the once instance.
        /// </summary>
        private bool isRepeatEnabled;

        /// <summary>
        /// Flag stating whether the time picker is visible.
        /// </summary>
        private bool isTimePickerVisible;

        /// <summary>
        /// Set to false for periodic recurrences and true otherwise by AdaptTimerTypeService.
        /// </summary>
        private bool isTimePickerIsEnabled;

        /// <summary>
        /// Null when no entry of RecurrenceTypes has a model with the same runtime type name as
        /// Model.Recurrence.
        /// </summary>
        private ITimerType selectedRecurrence;

        /// <summary>
        /// After the constructor this is never null, because HandleValidityChange falls back to the
        /// first validity type.
        /// </summary>
        private IRepeatType selectedValidity;

        /// <summary>
        /// Ticks on a thread-pool thread; it is disposed and nulled in Dispose.
        /// </summary>
        private Timer timer;

        /// <summary>
        /// Initializes a new instance of the <see cref="TimerViewModel"/> class.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="deviceModel">
        /// Device the data point belongs to.
        /// </param>
        /// <param name="channelRepositoryService">
        /// The channel repository service.
        /// </param>
        /// <param name="scope">
        /// The lifetime scope.
        /// </param>
        /// <param name="repositoryFactory">
        /// The repository factory.
        /// </param>
        /// <param name="asyncResultNotifier">
        /// The message service client.
        /// </param>
        /// <param name="dataPointViewModelFactory">
        /// The data Point View Model Factory.
        /// </param>
        public TimerViewModel(
            TimerModel model,
            IDeviceModel deviceModel,
            IGdsChannelRepositoryService channelRepositoryService,
            ILifetimeScope scope,
            IRepositoryFactory repositoryFactory,
            IAsyncResultNotifier asyncResultNotifier,
            Func<EntityReference<IDataPointModel>, IBasicDataPointViewModel> dataPointViewModelFactory)
            : base(repositoryFactory, channelRepositoryService, deviceModel, asyncResultNotifier, RetrieveAllChannels, model, scope, false, acceptsReading: false, acceptsWriting: true) 
        {
            if (model == null)
            {
                throw new ArgumentNullException("model");
            }

            if (deviceModel == null)
            {
                throw new ArgumentNullException("deviceModel");
            }

            if (channelRepositoryService == null)
            {
                throw new ArgumentNullException("channelRepositoryService");
            }

            this.repositoryFactory = repositoryFactory;
            this.dataPointViewModelFactory = dataPointViewModelFactory;

            // Mirrors Model.DataPoints and creates each view model through
            // CreateDataPointViewModel; the third argument is a handler that does nothing.
            this.dataPointViewModels = new ObservableSyncedViewModelCollection<DataPointValueModel, IBasicDataPointViewModel>(
                this.Model.DataPoints, 
                this.CreateDataPointViewModel, 
                (o, args) => { });
            this.DataPoints = new ListCollectionView(this.dataPointViewModels);
            // Position -1 leaves no current item, so no data point row starts out selected.
            this.DataPoints.MoveCurrentToPosition(-1);
            // This handler is removed again in Dispose.
            this.DataPoints.CollectionChanged += this.OnDataPointsCollectionChanged;

            // Reuses the model's own once instance when it has one; otherwise a new one takes its
            // date from the dateTime field, which this constructor has not assigned yet.
            this.once = (this.Model.Recurrence as OnceTimeInterval) ?? new OnceTimeInterval { Date = this.DateTime.Date };
            // The once instance goes onto the model only when the model has no recurrence;
            // otherwise it stays detached until repeat is switched off.
            if (this.Model.Recurrence == null)
            {
                this.Model.Recurrence = this.once;
            }

            this.openEnd = new OpenEndTimerValidity();

            // Both type lists must exist before HandleValidityChange and HandleRecurrenceChange
            // run, because those methods search them.
            this.RecurrenceTypes = new List<ITimerType>
                                       {
                                           new DayTimerType(this),
                                           new WeekTimerType(this),
                                           new MonthTimerType(this),
                                           new YearTimerType(this)
                                       };
            // Without this toggle, a model whose recurrence is an interval type finds no match, so
            // SelectedRecurrence stays null.
            if (FeatureToggle.Instance["IntervalTimerType"])
            {
                this.RecurrenceTypes.Add(new IntervalTimerType(this));
            }

            this.ValidityTypes = new List<IRepeatType>
                                     {
                                         new RepeatNever(this),
                                         new RepeatCount(this),
                                         new RepeatDate(this)
                                     };

            this.Name = this.Model.Name;

            // Validity is handled first so that dateTime takes its date from the validity begin
            // date; HandleRecurrenceChange then sets the time of day from the timer type.
            this.HandleValidityChange();
            this.HandleRecurrenceChange();
            // Model handlers are attached only after the initial sync above, so the sync's own
            // assignments to Model.Recurrence and Model.Validity run before any handler exists.
            this.RegisterWeakEvents();
            this.CanExecuteChanged();

            // First fires five minutes after construction and then every five minutes;
            // UpdateDateTimePickerTime acts only for periodic recurrences with counted validity.
            this.timer = new Timer(
                _ => { this.UpdateDateTimePickerTime(); },
                null,
                TimeSpan.FromMinutes(5),
                TimeSpan.FromMinutes(5));
        }

        /// <summary>
        /// Gets the history key under which changes of the timer channel are logged.
        /// </summary>
        public override string ChannelChangedHistoryKey
        {
            get
            {
                return "TimerChannelChanged";
            }
        }

        /// <summary>
        /// Gets the key for the history entry which describes: datapoint added to the timer.
        /// </summary>
        public override string DataPointAddedHistoryKey
        {
            get
            {
                return "DatapointAddedToTimer";
            }
        }

        /// <summary>
        /// Gets the current number of datapoints of this timer channel.
        /// </summary>
        public override int DataPointCount
        {
            get
            {
                // Counted on the model, not on the view collection.
                return this.Model.DataPoints.Count;
            }
        }

        /// <summary>
        /// Gets the history key for the history entry which describes: datapoint deleted from the timer.
        /// </summary>
        public override string DataPointDeletedHistoryKey
        {
            get
            {
                return "DataPointDeletedFromTimer";
            }
        }

        public override string DataPointHeader
        {
            get
            {
                return Resources.TimerDataPointHeader;
            }
        }

        /// <summary>
        /// Gets the key for the history entry which describes: datapoints added to the timer.
        /// </summary>
        public override string DataPointsAddedHistoryKey
        {
            get
            {
                return "DatapointsAddedToTimer";
            }
        }

        /// <summary>
        /// Gets the key for the history entry which describes: data points deleted from the timer.
        /// </summary>
        public override string DataPointsDeletedHistoryKey
        {
            get
            {
                return "DataPointsDeletedFromTimer";
            }
        }

        /// <summary>
        /// Gets or sets the date time.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                return this.dateTime;
            }

            set
            {
                // Runs only on a real change. The model begin date gets only the date part, and a
                // fixed timer type gets only the time of day.
                if (this.SetProperty(ref this.dateTime, value))
                {
                    this.Model.Validity.BeginDate = this.dateTime.Date;
                    var fixedTimeOfDay = this.Model.TimerType as FixedTimeOfDay;
                    if (fixedTimeOfDay != null)
                    {
                        fixedTimeOfDay.Time = this.dateTime.TimeOfDay;
                    }

                    // With no recurrence type selected, the model is on the once recurrence, so
                    // its date follows the picker.
                    if (this.selectedRecurrence != null)
                    {
                        this.selectedRecurrence.ReadValuesFromViewModel();
                    }
                    else
                    {
                        this.once.Date = this.dateTime.Date;
                    }

                    this.SaveTimer();
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is repeat enabled.
        /// </summary>
        public bool IsRepeatEnabled
        {
            get
            {
                return this.isRepeatEnabled;
            }

            set
            {
                // Acts only when the value actually changes.
                if (this.SetProperty(ref this.isRepeatEnabled, value))
                {
                    if (value)
                    {
                        // Turning repeat on falls back to the first recurrence type when none is
                        // selected; the validity comes from SelectedValidity, which the
                        // constructor always sets.
                        this.Model.Recurrence = this.SelectedRecurrence == null ? this.RecurrenceTypes.First().Model : this.SelectedRecurrence.Model;
                        this.Model.Validity = this.SelectedValidity.Model;
                    }
                    else
                    {
                        // Turning repeat off runs the timer once, on the picker date, with an
                        // open-ended validity.
                        this.once.Date = this.DateTime.Date;
                        this.Model.Recurrence = this.once;
                        this.Model.Validity = this.openEnd;
                    }

                    // The timer type must be re-derived because the recurrence may have switched
                    // between periodic and non-periodic.
                    this.AdaptTimerTypeFromUi();
                    // The begin date is set again because the validity object may have just been
                    // swapped.
                    this.Model.Validity.BeginDate = this.DateTime.Date;
                    this.SaveTimer();
                }
            }
        }

        /// <summary>
        /// Gets maximum amount of data points for this channel.
        /// </summary>
        public override double MaximumNumberOfDataPoints
        {
            get
            {
                // Read from the device capabilities each time, so the limit follows the current
                // device model.
                return this.DeviceModel.Capability.GetComponentContraint<double>("devicestack", "DatapointsPerTimer");
            }
        }

        /// <summary>
        /// Gets the recurrence types.
        /// </summary>
        public IList<ITimerType> RecurrenceTypes { get; private set; }

        /// <summary>
        /// Gets the history key for the history entry which describes: renamed channel.
        /// </summary>
        public override string RenameHistoryKey
        {
            get
            {
                return "TimerRenamed";
            }
        }

        /// <summary>
        /// Gets or sets the selected recurrence.
        /// </summary>
        public ITimerType SelectedRecurrence
        {
            get
            {
                return this.selectedRecurrence;
            }

            set
            {
                if (this.SetProperty(ref this.selectedRecurrence, value))
                {
                    // Selecting null clears the model recurrence; a non-null type hands its own
                    // model object to the TimerModel and then pulls its values from this view
                    // model.
                    this.Model.Recurrence = this.selectedRecurrence == null ? null : this.selectedRecurrence.Model;
                    if (this.selectedRecurrence != null)
                    {
                        this.selectedRecurrence.ReadValuesFromViewModel();
                    }

                    this.AdaptTimerTypeFromUi();
                    this.SaveTimer();
                }
            }
        }

        /// <summary>
        /// Gets or sets the selected validity.
        /// </summary>
        public IRepeatType SelectedValidity
        {
            get
            {
                return this.selectedValidity;
            }

            set
            {
                if (this.SetProperty(ref this.selectedValidity, value))
                {
                    // Expects a non-null value, since its Model is read directly; the begin date
                    // here is the full picker DateTime including its time.
                    this.Model.Validity = this.selectedValidity.Model;
                    this.Model.Validity.BeginDate = this.DateTime;
                    this.SaveTimer();
                }
            }
        }

        public bool IsTimePickerVisible
        {
            get
            {
                return this.isTimePickerVisible;
            }

            set
            {
                this.SetProperty(ref this.isTimePickerVisible, value);
            }
        }

        public bool IsTimePickerIsEnabled
        {
            get
            {
                return this.isTimePickerIsEnabled;
            }

            set
            {
                this.SetProperty(ref this.isTimePickerIsEnabled, value);
            }
        }

        public override bool ShowValueColumn
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the validity types.
        /// </summary>
        public IList<IRepeatType> ValidityTypes { get; private set; }

        /// <summary>
        /// IDataErrorInfo Implementation for binding validation
        /// </summary>
        public string Error { get; private set; }

        /// <summary>
        /// IDataErrorInfo Implementation for binding validation
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                // Error is reset on every call, so it reflects only the last column queried.
                this.Error = null;

                // Only DateTime is validated, and only when an end date validity is selected.
                if (columnName == "DateTime")
                {
                    var repeatSelected = this.SelectedValidity as RepeatDate;
                    if (repeatSelected == null)
                    {
                        return this.Error;
                    }

                    // The end date is compared with the date part of the picker, so an end on the
                    // start day passes and one day earlier fails.
                    if (repeatSelected.EndDateTime < this.DateTime.Date)
                    {
                        this.Error = Resources.ValidationEndDateError;
                    }
                }

                return this.Error;
            }
        }

        /// <summary>
        /// Execute data point selected.
        /// </summary>
        /// <param name="value">
        /// The value.
        /// </param>
        public override void ExecuteDataPointSelected(object value)
        {
            // Values that are not a data point view model sequence are ignored.
            var selectedDataPoints = value as IEnumerable<IDataPointViewModel>;
            if (selectedDataPoints == null)
            {
                return;
            }

            var dataPointModels = selectedDataPoints.Select(x => x.Model).ToArray();

            // Data points are added only while the output selection popup is open, and the popup
            // is closed afterwards.
            if (!this.IsOutputDataPointSelectionPopupOpen)
            {
                return;
            }

            this.AddDataPoints(dataPointModels);
            this.IsOutputDataPointSelectionPopupOpen = false;
        }

        /// <summary>
        /// Saves the timer.
        /// </summary>
        public void SaveTimer()
        {
            // The repository is disposed right after saving, so no repository outlives a single
            // save.
            using (IRepository repository = this.repositoryFactory.CreateRepository())
            {
                repository.Update(this.Model);
                // Records the save under a history key, with the channel name as a localization
                // element.
                repository.SaveChanges("TimerWasSaved", new LocalizationElement(this.Name, false));
            }
        }

        /// <summary>
        /// Add the given data point to the timer channel.
        /// </summary>
        /// <param name="newDataPoint">
        /// Data point to add.
        /// </param>
        protected override bool? AddDataPoint(IDataPointModel newDataPoint)
        {
            // Three-state result: false when CanAddDataPoint refuses, null when the same data
            // point object is already in the timer, true when it was added.
            if (this.CanAddDataPoint())
            {
                var dataPointEntities = this.Model.DataPoints.Select(dp => dp.DataPoint);

                // Duplicates are detected by reference equality on the referenced data point
                // object.
                if (dataPointEntities.All(x => x.Object != newDataPoint))
                {
                    this.Model.AddDataPoint(newDataPoint);
                    return true;
                }

                return null;
            }

            return false;
        }

        protected override void Dispose(bool disposing)
        {
            // The base cleans up first; managed resources are released here only when disposing.
            base.Dispose(disposing);
            if (!disposing)
            {
                return;
            }

            if (this.DataPoints != null)
            {
                this.DataPoints.CollectionChanged -= this.OnDataPointsCollectionChanged;
            }

            if (this.dataPointViewModels != null)
            {
                this.dataPointViewModels.Dispose();
            }

            if (this.timer != null)
            {
                this.timer.Dispose();
                // Nulling the timer makes a repeated Dispose skip it.
                this.timer = null;
            }
        }

        /// <summary>
        /// Register weak events.
        /// </summary>
        protected override void RegisterWeakEvents()
        {
            base.RegisterWeakEvents();

            // Any replacement of the model's Recurrence or Validity re-syncs the UI selection
            // through the two handlers; the tokens tie these subscriptions to this view model.
            this.RegisterToken(
                this.Model.AddPropertyChangeHandler((sender, args) => this.HandleRecurrenceChange(), () => this.Model.Recurrence),
                this.Model.AddPropertyChangeHandler((sender, args) => this.HandleValidityChange(), () => this.Model.Validity));
        }

        private IBasicDataPointViewModel CreateDataPointViewModel(DataPointValueModel entityReference)
        {
            var viewModel = this.dataPointViewModelFactory(entityReference.DataPoint);
            try
            {
                // Applies the stored value to the new view model; conversion errors are handled
                // below.
                viewModel.EditValue = entityReference.Value;
                viewModel.ValueHolder.SetValueFromModel(viewModel.EditValue);
            }
            catch (OverflowException)
            {
                // A stored value that overflows or cannot be parsed for this data point is cleared
                // in both the view model and the model entry; no save happens here.
                viewModel.EditValue = null;
                entityReference.Value = null;
                viewModel.ValueHolder.SetValueFromModel(null);
            }
            catch (FormatException)
            {
                // Same clearing as for an overflow, here for a value in the wrong format.
                viewModel.EditValue = null;
                entityReference.Value = null;
                viewModel.ValueHolder.SetValueFromModel(null);
            }

            // Each later change of the displayed value writes back into the model and saves
            // through HandleValueCange.
            this.RegisterToken(viewModel.AddPropertyChangeHandler((s, a) => this.HandleValueCange(s), () => viewModel.ReadOnlyDisplayValue));
            return viewModel;
        }

        private void HandleValueCange(object sender)
        {
            // Expects the sender to be the concrete BasicDataPointViewModel, and finds the model
            // entry by reference to the data point object.
            var viewModel = (BasicDataPointViewModel)sender;
            var model = this.Model.DataPoints.FirstOrDefault(dp => dp.DataPoint.Object == viewModel.Model);
            if (model != null)
            {
                // Stored with the invariant culture, so the persisted text does not depend on the
                // UI culture; for example 1.5 becomes "1.5", not "1,5".
                model.Value = TypeConversion.ConvertToString(viewModel.EditValue, CultureInfo.InvariantCulture);
                this.SaveTimer();
            }
        }

        /// <summary>
        /// Handles the recurrence change.
        /// </summary>
        private void HandleRecurrenceChange()
        {
            // Matches by runtime type name, not by instance; a null recurrence is compared with
            // null, which no type name equals, so the selection becomes null.
            this.selectedRecurrence =
                this.RecurrenceTypes.FirstOrDefault(x => x.Model.GetType().Name == (this.Model.Recurrence == null ? null : this.Model.Recurrence.GetType().Name));

            if (this.selectedRecurrence != null)
            {
                // A match needs a non-null Model.Recurrence, so the type takes over the model's
                // own instance.
                this.selectedRecurrence.Model = this.Model.Recurrence ?? this.SelectedRecurrence.Model;
                this.Model.Recurrence = this.selectedRecurrence.Model;
                // Lets the selected type refresh its own fields from the model it now holds.
                this.selectedRecurrence.SyncWithModel();
            }

            this.RaisePropertyChanged(() => this.SelectedRecurrence);

            // Written to the field to avoid the setter, which would replace the recurrence and
            // save.
            this.isRepeatEnabled = this.SelectedRecurrence != null && this.selectedRecurrence.Model != this.once;
            this.RaisePropertyChanged(() => this.IsRepeatEnabled);

            this.AdaptTimerTypeService();
        }

        private void HandleValidityChange()
        {
            // Matched by type name like the recurrence, but falling back to the first validity
            // type, so the selection is never null.
            this.selectedValidity =
                this.ValidityTypes.FirstOrDefault(x => x.Model.GetType().Name == (this.Model.Validity == null ? null : this.Model.Validity.GetType().Name))
                ?? this.ValidityTypes.First();
            this.selectedValidity.Model = this.Model.Validity ?? this.selectedValidity.Model;
            this.Model.Validity = this.selectedValidity.Model;
            // Lets the validity type load its values from its newly assigned model.
            this.selectedValidity.ReadValuesFromModel();
            this.RaisePropertyChanged(() => this.SelectedValidity);

            // Keeps the current time of day and takes the date from the begin date; for example, a
            // begin date at midnight combined with 14:30 gives 14:30 on the begin date.
            this.dateTime = this.selectedValidity.Model.BeginDate.Date.Add(this.dateTime.TimeOfDay);
            this.RaisePropertyChanged(() => this.DateTime);
        }

        /// <summary>
        /// The overall statement how to change the timer type.
        /// </summary>
        private void AdaptTimerTypeFromUi()
        {
            // A periodic recurrence runs across the whole day; any other recurrence fires at the
            // picker's time of day.
            if (this.Model.Recurrence is PeriodicTimeInterval)
            {
                this.Model.TimerType = new AllTimeOfDay();
            }
            else
            {
                this.Model.TimerType = new FixedTimeOfDay { Time = this.DateTime.TimeOfDay };
            }

            if (this.selectedRecurrence != null)
            {
                // Called after the timer type is set, so the recurrence type reads the view model
                // in its updated state.
                this.selectedRecurrence.ReadValuesFromViewModel();
            }

            this.UpdateDateTimePickerTime();
        }

        private void AdaptTimerTypeService()
        {
            var periodic = this.Model.Recurrence as PeriodicTimeInterval;
            // When the recurrence is no longer periodic, the whole-day timer type is swapped for a
            // fixed time taken from the picker.
            if (periodic == null && this.Model.TimerType is AllTimeOfDay)
            {
                this.Model.TimerType = new FixedTimeOfDay { Time = this.DateTime.TimeOfDay };
            }

            if (periodic != null)
            {
                this.IsTimePickerIsEnabled = false;
                // For periodic recurrences the picker is read-only and is shown only when the
                // interval is longer than five minutes.
                this.IsTimePickerVisible = periodic.Interval > TimeSpan.FromMinutes(5);
                this.UpdateDateTimePickerTime();
            }
            else
            {
                // Keeps the picker date and takes the time of day from the fixed timer type.
                this.dateTime = this.DateTime.Date.Add(((FixedTimeOfDay)this.Model.TimerType).Time);
                this.RaisePropertyChanged(() => this.DateTime);
                this.IsTimePickerIsEnabled = true;
                this.IsTimePickerVisible = true;
            }

            // A counted validity is reloaded from the model after the recurrence or timer type
            // changes.
            this.RecalculateRepeatValue();
        }

        /// <summary>
        /// Updates the DateTimePicker date time as this should reflect the set periodic time.
        /// </summary>
        private void UpdateDateTimePickerTime()
        {
            var periodic = this.Model.Recurrence as PeriodicTimeInterval;
            // Only a periodic recurrence with a counted validity moves the picker; every other
            // combination leaves it alone.
            if (periodic != null && this.Model.Validity is CountedTimerValidity)
            {
                Action action = () =>
                    {
                        // Rounds the current time of day up to the next multiple of the interval.
                        // With 15 minutes, 10:07 gives 607/15 = 40.47, rounded up to 41, so 615
                        // minutes, which is 10:15; exactly 10:15 stays 10:15. With 7 hours, 22:00
                        // gives 4 × 420 = 1680 minutes, which adds past midnight to 04:00 of the
                        // next day.
                        this.dateTime = this.DateTime.Date.Add(new TimeSpan(Convert.ToInt64(Math.Ceiling(DateTime.Now.TimeOfDay.Ticks / (double)periodic.Interval.Ticks) * periodic.Interval.Ticks)));
                        this.RaisePropertyChanged(() => this.DateTime);
                    };
                // Passed to Dispatch.Action with async set to false, since this method is also
                // reached from the thread-pool timer callback; the field is written directly, so
                // no save follows.
                Dispatch.Action(action, async: false);
            }
        }

        /// <summary>
        /// re calculate the value of the repeat from now.
        /// </summary>
        private void RecalculateRepeatValue()
        {
            // Only a repeat-count validity is reloaded; other validity types are left unchanged.
            var repeatCount = this.SelectedValidity as RepeatCount;
            if (repeatCount != null)
            {
                repeatCount.ReadValuesFromModel();
            }
        }
    }
}
