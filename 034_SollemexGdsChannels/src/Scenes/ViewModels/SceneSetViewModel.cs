namespace Sollemex.GdsChannels.Scenes.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;

    using Autofac;

    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;
    using Selsatia.Sollemex.Core.Contracts.Device;
    using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
    using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Mvvm;

    using Sollemex.GdsChannels.Common;
    using Sollemex.GdsChannels.Common.ViewModels;
    using Sollemex.GdsChannels.Scenes.Models;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    /// <summary>
    /// Scene set view model
    /// </summary>
    public class SceneSetViewModel : GdsChannelViewModelBase<SceneSetModel>
    {
        #region Fields

        /// <summary>
        /// Retrieves all channels which are available.
        /// </summary>
        private static readonly Func<IGdsChannelRepositoryService, IDeviceModel, IEnumerable<IChannelModel>> RetrieveAllChannels =
            (channelRepositoryService, deviceModel) => channelRepositoryService.GetSceneSetChannels(deviceModel);

        private readonly Func<EntityReference<IDataPointModel>, IBasicDataPointViewModel> dataPointViewModelFactory;
        private readonly ObservableSyncedViewModelCollection<EntityReference<IDataPointModel>, IBasicDataPointViewModel> dataPointViewModels;
        private readonly IRepositoryFactory repositoryFactory;
        private string executeText = Sollemex.GdsChannels.Properties.Resources.ExecuteText;
        private bool isDataPointParameterEditorOpen;
        private string learnText = Sollemex.GdsChannels.Properties.Resources.LearnText;
        private WeakEventPropertyToken triggerDatapointToken;
        private IDataPointHostSmallViewModel triggerHostViewModel;

        #endregion Fields

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="SceneSetViewModel"/> class.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <param name="deviceModel">
        /// The device model.
        /// </param>
        /// <param name="channelRepositoryService">
        /// The channel Repository Service.
        /// </param>
        /// <param name="scope">
        /// Lifetime Scope for resolving IDataPointHost instances.
        /// </param>
        /// <param name="repositoryFactory">
        /// The repository factory.
        /// </param>
        /// <param name="asyncResultNotifier">
        /// The async Result Notifier.
        /// </param>
        /// <param name="dataPointViewModelFactory">
        /// The data point view model method.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// model
        /// or
        /// deviceModel
        /// or
        /// channelRepositoryService
        /// </exception>
        public SceneSetViewModel(
            SceneSetModel model,
            IDeviceModel deviceModel,
            IGdsChannelRepositoryService channelRepositoryService,
            Autofac.ILifetimeScope scope,
            IRepositoryFactory repositoryFactory,
            IAsyncResultNotifier asyncResultNotifier,
            Func<EntityReference<IDataPointModel>, IBasicDataPointViewModel> dataPointViewModelFactory)
            : base(repositoryFactory, channelRepositoryService, deviceModel, asyncResultNotifier, RetrieveAllChannels, model, scope, true, false, false)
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

            // Both scene limits come from the device's "devicestack" capability constraint
            // "ScenesPerSceneSet"; it is read once here, so a capability change after construction
            // is not picked up by CanAddScene or the execute and learn ranges.
            this.MaximumNumberOfScenes = deviceModel.Capability.GetComponentContraint<double>("devicestack", "ScenesPerSceneSet");
            this.ToggleDataPointParameterEditorVisibilityCommand = new RelayCommand(this.ToggleDataPointParameterEditorVisibility, false);
            this.AddSceneCommand = new RelayCommand(this.AddScene, this.CanAddScene, false);
            this.ResetTriggerDatapointCommand = new RelayCommand(this.ResetTriggerDatapoint, this.CanResetTriggerDatapoint, false);

            this.Name = this.Model.Name;

            // Execute values run upward from 1 to the scene limit; with a limit of 16 the range is
            // 1..16.
            this.ExecuteStart = 1;
            // The cast truncates a fractional limit, so 16.7 yields an end of 16.
            this.ExecuteEnd = (int)this.MaximumNumberOfScenes;

            // Learn values mirror the execute range with negative numbers; with a limit of 16 the
            // range is -1..-16.
            this.LearnStart = -1;
            this.LearnEnd = -1 * (int)this.MaximumNumberOfScenes;

            // Keeps one view model per entry in Model.DataPoints, building each through the
            // injected factory; the change callback is left empty.
            this.dataPointViewModels =
                new ObservableSyncedViewModelCollection<EntityReference<IDataPointModel>, IBasicDataPointViewModel>(
                    this.Model.DataPoints,
                    this.CreateDataPointViewModel,
                    (o, args) => { });

            this.DataPoints = new System.Windows.Data.ListCollectionView(this.dataPointViewModels);
            // Position -1 starts the view with no current item, so no data point appears selected
            // on first display.
            this.DataPoints.MoveCurrentToPosition(-1);
            this.DataPoints.CollectionChanged += this.OnDataPointsCollectionChanged;

            // Called after the commands are created, because the override raises CanExecuteChanged
            // on AddSceneCommand and would fail while it is still null.
            this.CanExecuteChanged();
            this.RegisterWeakEvents();
        }

        /// <summary>
        /// Gets the add scene command.
        /// </summary>
        public System.Windows.Input.ICommand AddSceneCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// gets the history key for the work history when channel is changed
        /// </summary>
        public override string ChannelChangedHistoryKey
        {
            get
            {
                return "SceneSetChannelChanged";
            }
        }

        /// <summary>
        /// gets the history key for the work history when a data point is added
        /// </summary>
        public override string DataPointAddedHistoryKey
        {
            get
            {
                return "DatapointAddedToSceneSet";
            }
        }

        /// <summary>
        /// Gets the data point count.
        /// </summary>
        public override int DataPointCount
        {
            get
            {
                return this.Model.DataPoints.Count;
            }
        }

        /// <summary>
        /// gets the history key for the work history when a data point is deleted
        /// </summary>
        public override string DataPointDeletedHistoryKey
        {
            get
            {
                return "DataPointDeletedFromSceneSet";
            }
        }

        /// <summary>
        /// Gets the data point header.
        /// </summary>
        /// <value>
        /// The data point header.
        /// </value>
        public override string DataPointHeader
        {
            get
            {
                return Sollemex.GdsChannels.Properties.Resources.SceneDataPointHeader;
            }
        }

        /// <summary>
        /// gets the history key for the work history when multiple data points are added
        /// </summary>
        public override string DataPointsAddedHistoryKey
        {
            get
            {
                return "DatapointsAddedToSceneSet";
            }
        }

        /// <summary>
        /// gets the history key for the work history when multiple data points are deleted
        /// </summary>
        public override string DataPointsDeletedHistoryKey
        {
            get
            {
                return "DataPointsDeletedFromSceneSet";
            }
        }

        /// <summary>
        /// Gets the error.
        /// </summary>
        public string Error
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the execute end.
        /// </summary>
        public int ExecuteEnd
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the execute start.
        /// </summary>
        public int ExecuteStart
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the execute text.
        /// </summary>
        public string ExecuteText
        {
            get
            {
                return this.executeText;
            }

            private set
            {
                this.executeText = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is data point parameter editor open.
        /// </summary>
        public bool IsDataPointParameterEditorOpen
        {
            get
            {
                return this.isDataPointParameterEditorOpen;
            }

            set
            {
                // Skips the change notification when the value is unchanged, so bindings are not
                // refreshed again for a repeated assignment.
                if (value.Equals(this.isDataPointParameterEditorOpen))
                {
                    return;
                }

                this.isDataPointParameterEditorOpen = value;
                this.RaisePropertyChanged(() => this.IsDataPointParameterEditorOpen);
            }
        }

        /// <summary>
        /// Gets the learn end.
        /// </summary>
        public int LearnEnd
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the learn start.
        /// </summary>
        public int LearnStart
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the learn text.
        /// </summary>
        public string LearnText
        {
            get
            {
                return this.learnText;
            }

            private set
            {
                this.learnText = value;
            }
        }

        /// <summary>
        /// gets the maximum number of data points
        /// </summary>
        public override double MaximumNumberOfDataPoints
        {
            get
            {
                return this.DeviceModel.Capability.GetComponentContraint<double>(
                   "devicestack",
                   "DatapointsPerScene");
            }
        }

        /// <summary>
        /// Gets the maximum number of scenes.
        /// </summary>
        public double MaximumNumberOfScenes
        {
            get;
            private set;
        }

        /// <summary>
        /// gets the history key for the work history when the node is renamed
        /// </summary>
        public override string RenameHistoryKey
        {
            get
            {
                return "SceneSetRenamed";
            }
        }

        /// <summary>
        /// Gets the selected trigger data point display value.
        /// </summary>
        /// <value>
        /// The selected trigger data point display value.
        /// </value>
        public string SelectedTriggerDataPointDisplayValue
        {
            get
            {
                // "---" is shown while no trigger data point is assigned.
                return this.TriggerDataPoint != null ? this.TriggerDataPoint.EntityName : "---";
            }
        }

        /// <inheritdoc/>
        public override bool ShowValueColumn
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets the command for toggle data point parameter editor visibility.
        /// </summary>
        public System.Windows.Input.ICommand ToggleDataPointParameterEditorVisibilityCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the command for reset the datapoint.
        /// </summary>
        public System.Windows.Input.ICommand ResetTriggerDatapointCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets or sets the trigger data point.
        /// </summary>
        /// <value>
        /// The trigger data point.
        /// </value>
        public IDataPointModel TriggerDataPoint
        {
            get
            {
                return this.Model.TriggerDataPoint.Object;
            }

            set
            {
                // Raises the change notifications only after the model holds the new value, so
                // bound readers see the current trigger.
                this.Model.TriggerDataPoint.Object = value;

                this.RaisePropertyChanged(() => this.TriggerDataPoint);
                this.RaisePropertyChanged(() => this.SelectedTriggerDataPointDisplayValue);

                // The old name-change subscription is released before a new one is made; otherwise
                // a replaced trigger's rename would still refresh this display value.
                if (this.triggerDatapointToken != null)
                {
                    this.triggerDatapointToken.Dispose();
                    this.triggerDatapointToken = null;
                }

                // Null clears the trigger and leaves no subscription behind.
                if (this.Model.TriggerDataPoint.Object != null)
                {
                    this.triggerDatapointToken = this.Model.TriggerDataPoint.Object.AddPropertyChangeHandler(
                        (sender, args) => { this.RaisePropertyChanged(() => this.SelectedTriggerDataPointDisplayValue); },
                        () => this.Model.TriggerDataPoint.Object.EntityName);
                }
            }
        }

        /// <summary>
        /// Gets the trigger host view model.
        /// </summary>
        /// <value>
        /// The trigger host view model.
        /// </value>
        public IDataPointHostSmallViewModel TriggerHostViewModel
        {
            get
            {
                // Resolved lazily from the lifetime scope on first access and then reused for the
                // life of this instance.
                if (this.triggerHostViewModel == null)
                {
                    this.triggerHostViewModel = LifetimeScope.Resolve<IDataPointHostSmallViewModel>();
                    this.triggerHostViewModel.SettingsKey = "TriggerDataPoint";
                    this.triggerHostViewModel.AcceptsEventing = true;

                    // Trigger-datapoints cannot read and write value. 
                    // Therefore they will be no suggestion-values if opening the datapoint selction popup. Thereby no evaluation is needed.
                    // If the datapoint will be written afterwards, the endless-loop evaluator will raise a warning with this flag enabled.
                    this.triggerHostViewModel.AcceptsReading = false;
                    this.triggerHostViewModel.AcceptsWriting = false;
                }

                return this.triggerHostViewModel;
            }
        }

        #endregion Properties

        #region Public Methods and Operators

        /// <inheritdoc />
        public override void ExecuteDataPointSelected(object value)
        {
            var dataPointViewModels = value as System.Collections.Generic.IEnumerable<IDataPointViewModel>;
            if (dataPointViewModels == null)
            {
                return;
            }

            var dataPointModels = dataPointViewModels.Select(x => x.Model).ToArray();
            // While the parameter editor is open, the selection sets the trigger: only its first
            // item is used, an empty selection clears the trigger, and the change is saved at once
            // with its own history entry.
            if (this.IsDataPointParameterEditorOpen)
            {
                this.TriggerDataPoint = dataPointModels.FirstOrDefault();
                this.IsDataPointParameterEditorOpen = false;
                using (var repository = this.repositoryFactory.CreateRepository())
                {
                    repository.Update(this.Model);
                    repository.SaveChanges("TriggerDatepointHasChanged", new LocalizationElement(this.Model.Name, false));
                }
            }

            // Output data points are added only when the output selection popup is open; otherwise
            // the selection ends here.
            if (!this.IsOutputDataPointSelectionPopupOpen)
            {
                return;
            }

            this.AddDataPoints(dataPointModels);
            this.IsOutputDataPointSelectionPopupOpen = false;
        }

        #endregion Members

        #region Methods

        /// <summary>
        /// Determines whether the trigger datapoint can be reset.
        /// </summary>
        /// <param name="obj">
        /// The object.
        /// </param>
        /// <returns>
        /// <c>true</c> if a trigger datapoint is set; otherwise, <c>false</c>.
        /// </returns>
        private bool CanResetTriggerDatapoint(object obj)
        {
            // Reset is offered only while a trigger is assigned.
            return this.TriggerDataPoint != null;
        }

        /// <summary>
        /// The reset trigger datapoint.
        /// </summary>
        /// <param name="obj">
        /// The object.
        /// </param>
        private void ResetTriggerDatapoint(object obj)
        {
            // Assigning null through the property also drops the trigger name subscription before
            // the cleared state is saved.
            this.TriggerDataPoint = null;
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                repository.Update(this.Model);
                repository.SaveChanges("TriggerDatepointHasChanged", new LocalizationElement(this.Model.Name, false));
            }
        }

        /// <summary>
        /// Adds the new scene to the scene set.
        /// </summary>
        /// <param name="obj">
        /// The object.
        /// </param>
        private void AddScene(object obj)
        {
            // Checked again because the command can run even though the button state may be stale.
            if (!this.CanAddScene(null))
            {
                return;
            }

            using (var repository = this.repositoryFactory.CreateRepository())
            {
                // New scenes are numbered from the current count, so with 3 scenes the new one is
                // created with 4; this assumes numbers stay contiguous from 1.
                this.Model.CreateScene(this.Model.Scenes.Count + 1);

                repository.Update(this.Model);
                repository.SaveChanges("SceneAddedToSceneSet", new LocalizationElement(this.Name, false));
            }
        }

        /// <summary>
        /// Determines whether a scene can be added.
        /// </summary>
        /// <param name="obj">
        /// The object.
        /// </param>
        /// <returns>
        ///   <c>true</c> if this instance [can add scene] the specified object; otherwise, <c>false</c>.
        /// </returns>
        private bool CanAddScene(object obj)
        {
            // The count is compared with the double limit, so with a limit of 16 adding stops once
            // 16 scenes exist.
            return this.Model.Scenes.Count < this.MaximumNumberOfScenes;
        }

        /// <summary>
        /// Creates the view model for a data point.
        /// </summary>
        /// <param name="entityReference">
        /// The data point reference.
        /// </param>
        /// <returns>
        /// The <see cref="IBasicDataPointViewModel"/>.
        /// </returns>
        private IBasicDataPointViewModel CreateDataPointViewModel(EntityReference<IDataPointModel> entityReference)
        {
            return this.dataPointViewModelFactory(entityReference);
        }

        /// <summary>
        /// Toggles the data point parameter editor visibility.
        /// </summary>
        /// <param name="obj">
        /// The object.
        /// </param>
        private void ToggleDataPointParameterEditorVisibility(object obj)
        {
            this.IsDataPointParameterEditorOpen = !this.IsDataPointParameterEditorOpen;
        }

        /// <inheritdoc />
        protected override bool? AddDataPoint(IDataPointModel newDataPoint)
        {
            // Returns true when added, null when the point is already in the set (compared by
            // reference), and false when the data point limit is reached.
            if (this.CanAddDataPoint())
            {
                if (this.Model.DataPoints.All(x => x.Object != newDataPoint))
                {
                    this.Model.AddDataPoint(newDataPoint);
                    return true;
                }

                return null;
            }

            return false;
        }

        /// <summary>
        /// Can execute method for the commands of the view model
        /// </summary>
        protected override sealed void CanExecuteChanged()
        {
            base.CanExecuteChanged();
            this.AddSceneCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// The Dispose-Method. Releases all used Ressources
        /// </summary>
        /// <param name="disposing">
        /// Flag if called from Dispose-Method
        /// </param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            // Managed cleanup runs only on explicit disposal; the base class is disposed first in
            // both cases.
            if (!disposing)
            {
                return;
            }

            var localDataPoints = this.DataPoints;
            if (localDataPoints != null)
            {
                // Unhooks the handler added in the constructor so the collection view does not
                // keep this instance reachable.
                localDataPoints.CollectionChanged -= new NotifyCollectionChangedEventHandler(this.OnDataPointsCollectionChanged);
            }

            if (this.dataPointViewModels != null)
            {
                this.dataPointViewModels.Dispose();
            }
        }

        /// <summary>
        /// Registers the weak events.
        /// </summary>
        protected sealed override void RegisterWeakEvents()
        {
            base.RegisterWeakEvents();
            
            // Refreshes the trigger bindings when the model's trigger reference is replaced from
            // outside this view model, not only through the setter.
            this.RegisterToken(this.Model.TriggerDataPoint.AddPropertyChangeHandler(
                    (sender, args) =>
                    {
                        this.RaisePropertyChanged(() => this.TriggerDataPoint);
                        this.RaisePropertyChanged(() => this.SelectedTriggerDataPointDisplayValue);
                    },
                    () => this.Model.TriggerDataPoint.Object));
        }

        #endregion Methods
    }
}
