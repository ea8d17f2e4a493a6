/*
 * Edits one timer configuration belonging to a parent channel model, exposing save, delete, rename
 * and add commands, a lazily built data point host and a lazily built list of scene data point
 * editors. Saving checks the name, the view model's own errors and every scene editor, then sends
 * the whole parent channel model through a service named after a resource action. Property
 * observers keep the name in step with the model and clear exit delay values when the
 * point-in-time flag changes. Behaviour depends on the parent's type: switch-time-set parents get
 * scene editors, and function-timer parents keep their name fixed and cannot add.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.SceneDataPointConfiguration;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.ConfigurationHost;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using System.Diagnostics.CodeAnalysis;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    /// <summary>
    /// Timer Setting View Model
    /// </summary>
    public class TimerSettingViewModel : FunctionalItemViewModelBase, ITimerSettingViewModel, IDisposable
    {
        private readonly IChannelModel parentChannelModel;

        [SuppressMessage("ReSharper", "PrivateFieldCanBeConvertedToLocalVariable")]  // The Lazy evaluation must be stored
        private readonly Lazy<IFunctionalItemDataPointHost<IChannelModel>> dataPointHost;
        private readonly IFunctionalChannelServiceFactory serviceFactory;
        private readonly Lazy<IObservableCollection<ISceneDataPointConfigurationViewModel>> sceneDataPointConfigurationCollection;
        private readonly SceneDataPointConfigurationViewModelFactory sceneDataPointConfigurationViewModelFactory;

        public TimerSettingViewModel(ITimerConfiguration model, ICommandMessageDecorator addCommand,
            ICommand deleteComand, IChannelModel parentChannelModel, IFunctionalChannelServiceFactory channelServiceFactory,
            Func<IChannelModel, IFunctionalItemDataPointHost<IChannelModel>> createDatapointHost, IFocusSelectionBuffer focusSelectionBuffer,
            Func<IChannelModel, ITimerConfiguration,ITimerConfigurationHost> timerConfigurationHostCreator, SceneDataPointConfigurationViewModelFactory sceneDataPointConfigurationViewModelFactory)
            : base(focusSelectionBuffer)

        {
            this.parentChannelModel = parentChannelModel;
            Model = model;
            serviceFactory = channelServiceFactory;
            this.sceneDataPointConfigurationViewModelFactory = sceneDataPointConfigurationViewModelFactory;
            // The creator runs only on the first read of DataPointHost, and at most once per
            // instance.
            dataPointHost = new Lazy<IFunctionalItemDataPointHost<IChannelModel>>(() => createDatapointHost(parentChannelModel));
            // Built eagerly because ShowExitValueColumn, UpdateDetailView and the point-in-time
            // observer below all read it.
            TimerConfigurationHost = timerConfigurationHostCreator(parentChannelModel, model);

            AddCommand = addCommand;
            SaveCommand = new RelayCommand(SaveSetting);
            // Must run after Model is assigned, because it reads Model.Name and Model.Index.
            SetNameProperties();

            // Passes this view model as the parameter, so the parent's command knows which setting
            // to remove.
            DeleteCommand = new RelayCommand(_ => deleteComand.Execute(this));

            // Reset is always disabled; it exists to be handed to the scene data point editors.
            ResetCommand = new RelayCommand(ignore => { }, ignore => false);
            // Register for changes of properties of interest
            PropertyObserverFactory.CreateStatic(TimerConfigurationHost, () => TimerConfigurationHost.IsPointInTime, _ => TimerConfigurationHost.SetExitDelayValuesNull(), false).Register(this);
            // Renames made on the model rerun UpdateName, which clears name errors and re-reads
            // the name.
            PropertyObserverFactory.CreateStatic(Model, () => Model.Name, _ => UpdateName()).Register(this);
            AddCommandString = Resources.Resources.CreateTimeConfiguration;
            // Only sets the focus trigger to the model's id; the actual rename happens later
            // through SaveCommand with "Name" as its parameter.
            RenameCommand = new RelayCommand(_ => { FocusAndSelectionTrigger.Id = Model.Id; });
            sceneDataPointConfigurationCollection = new Lazy<IObservableCollection<ISceneDataPointConfigurationViewModel>>(() =>
            {
                // For switch-time-set parents, one editor per scene data point is kept in sync. An
                // editor is matched to a data point when its model's ParentEntityId equals the
                // data point's EntityId.
                if (parentChannelModel is ISwitchTimeSetModel)
                    return SyncedViewModelCollection<ISceneDataPoint, ISceneDataPointConfigurationViewModel>.Create(
                        ((ISwitchTimeSetModel)parentChannelModel).SceneDataPoints,
                        CreateSceneDataPointConfigurationViewModel,
                        (sceneDataPointConfigurationViewModel, sceneDataPoint) =>
                            sceneDataPointConfigurationViewModel.Model.ParentEntityId == sceneDataPoint.EntityId);
                // Other parents get an empty collection, which also keeps the error check in
                // SaveSetting from finding anything.
                return new SelsatiaObservableCollection<ISceneDataPointConfigurationViewModel>();
            });

            // For example, LogicalName "Ch1" and Index 3 give the id "Ch1_3".
            SetAutomationId(parentChannelModel.LogicalName + "_" + model.Index.ToString());
        }


        /// <summary>
        /// Data Point Host
        /// </summary>
        public IFunctionalItemDataPointHost<IChannelModel> DataPointHost
        {
            get { return dataPointHost.Value; }
        }

        /// <summary>
        /// The Host for the Timer Configuration
        /// </summary>
        public ITimerConfigurationHost TimerConfigurationHost { get; set; }

        /// <summary>
        /// An indication of whether the exit-value-column should be displayed.
        /// This is always the case unless we are a point in time.
        /// </summary>
        public bool ShowExitValueColumn { get { return !TimerConfigurationHost.IsPointInTime; } }

        /// <summary>
        /// Timer setting mode
        /// </summary>
        public ITimerConfiguration Model { get; set; }

        public string IconResource
        {
            get { return "SelsatiaIconTimeTimer"; }
        }

        /// <summary>
        /// Save command
        /// </summary>
        public ICommand SaveCommand { get; }

        /// <summary>
        /// Reset command
        /// </summary>
        public ICommand ResetCommand { get; }

        /// <summary>
        /// An indication whether the Datapoint Scene Editor should be displayed
        /// </summary>
        public bool DisplayDataPointSceneEditor
        {
            get { return parentChannelModel is ISwitchTimeSetModel; }
        }

        /// <summary>
        /// The Scene Data Point Configurations
        /// </summary>
        public IEnumerable<ISceneDataPointConfigurationViewModel> SceneDataPointConfigurationCollection
        {
            get { return sceneDataPointConfigurationCollection.Value; }
        }

        /// <summary>
        /// An indication whether this object can be modified (e.g. allowing the add button to be enabled)
        /// </summary>
        public bool IsEnabled { get { return FeatureToggle.Instance["AllowEditFunctionTimerSettings"] || !(parentChannelModel is IFunctionTimerModel); } }

        /// <summary>
        /// Unlike IsEnabled, this ignores the feature toggle, so function-timer parents can never
        /// add.
        /// </summary>
        public override bool CanAdd
        {
            get { return !(parentChannelModel is IFunctionTimerModel); }
        }

        /// <summary>
        /// Disposal operation
        /// </summary>
        public void Dispose()
        {
            // Checking IsValueCreated first avoids building the collection just to dispose it.
            // Only the synced collection is disposed, and only if it implements IDisposable.
            if (sceneDataPointConfigurationCollection.IsValueCreated)
                (SceneDataPointConfigurationCollection as IDisposable)?.Dispose();

            // Releases the observers registered with this view model in the constructor.
            WeakEventListenerCollection.DisposeItemsAndClear();
        }

        public override void UpdateDetailView()
        {
            UpdateName();
            TimerConfigurationHost.UpdateFromModel();
        }

        /// <summary>
        /// The command parameter is a property name; "Name" selects the rename path, and any other
        /// value saves with the default action.
        /// </summary>
        private void SaveSetting(object propertyName)
        {
            var property = propertyName as string;
            string actionName = PropertyNameResolver.GetPropertyName(() => Properties.Resources.TimerWasSaved);
            // Captures Name before any trimming, for the default saved action.
            string[] actionParams = {Name};
            if (property == nameof (Name))
            {
                // A validation error on Name aborts before the name is trimmed or the model is
                // touched.
                if (ErrorsContainer.GetErrors<string>(() => Name).Any())
                    return;
                Name = Name.Trim();
                actionName = PropertyNameResolver.GetPropertyName(() => Properties.Resources.Renamed);
                // The old model name is captured before it is overwritten. For example, "Old"
                // renamed to " New " gives the parameters {"Old", "New"}.
                actionParams = new string[]{Model.Name, Name};
                Model.Name = Name;
            }

            if (HasErrors)
                return;

            // Reading Value builds the collection if it does not exist yet. A null ExitValue or
            // ExitDelay counts as having no errors.
            if (sceneDataPointConfigurationCollection.Value.Any(vm=> vm.Value.HasErrors || vm.Delay.HasErrors || vm.ExitValue?.HasErrors == true || vm.ExitDelay?.HasErrors == true))
                return;

            // The whole parent channel model is updated, not just this configuration, and the
            // service is disposed straight after.
            using (var service = serviceFactory.Create(actionName, actionParams))
                service.UpdateModel(parentChannelModel);
        }

        private ISceneDataPointConfigurationViewModel CreateSceneDataPointConfigurationViewModel(ISceneDataPoint newSceneDataPoint)
        {
            // Single throws if no configuration, or more than one, has an Index equal to
            // Model.TriggerValue.
            var currentConfiguration = newSceneDataPoint.SceneDataPointConfigurations.Single(sceneConfiguration => sceneConfiguration.Index == Model.TriggerValue);
            return sceneDataPointConfigurationViewModelFactory.Create(currentConfiguration, SaveCommand, ResetCommand);
        }

        private void UpdateName()
        {
            // Clearing errors first stops a stale validation message from an abandoned edit
            // outliving the model's name.
            ErrorsContainer.ClearErrors(() => Name);
            SetNameProperties();
            this.RaisePropertyChanged(() => Name);
        }

        private void SetNameProperties()
        {
            // Function-timer parents keep the name and DisplayName set from outside, such as the
            // factory's numbered display name.
            if (parentChannelModel is IFunctionTimerModel)
                return;
            Name = Model.Name;
            // For example, Index 2 and Name "Morning" give "( 2 ) Morning".
            DisplayName = $"( {Model.Index} ) {Model.Name}";
        }
    }
}
