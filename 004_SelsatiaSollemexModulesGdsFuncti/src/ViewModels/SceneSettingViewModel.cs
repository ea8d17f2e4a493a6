/*
 * A view model for one scene setting of a channel that also serves as a scene set model: it
 * mirrors the setting's name into display properties, keeps a synced collection of per-data-point
 * configuration view models and saves through a service built by the channel service factory. Each
 * data point contributes the one configuration whose Index equals this setting's Index; if that
 * lookup fails, the parent channel is checked and repaired in a repository and the lookup is
 * retried once. A save covers the whole parent channel and is skipped while any validation error
 * remains.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ProjectIntegrity;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.SceneDataPointConfiguration;
    using Selsatia.Sollemex.Universal;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Interfaces;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Mvvm;
    using Sollemex.Resources;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    public class SceneSettingViewModel : FunctionalItemViewModelBase, ISceneSettingViewModel
    {
        private readonly SceneDataPointConfigurationViewModelFactory createSceneDataPointConfigurationViewModel;
        private readonly IFunctionalChannelServiceFactory serviceFactory;
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Receives the scene configuration rule from the constructor and is used only by
        /// RepairSceneSetModel.
        /// </summary>
        private readonly IProjectIntegrityRepairer sceneConfigurationRule;
        private readonly IChannelModel parentChannel;
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(SceneSettingViewModel));
        private ISceneSetting sceneConfiguration;

        public SceneSettingViewModel(
            ISceneSetting model,
            ICommandMessageDecorator addCommand,
            ICommand deleteCommand,
            IChannelModel parentChannelModel,
            IFunctionalChannelServiceFactory channelServiceFactory,
            IFocusSelectionBuffer focusSelectionBuffer,
            IRepositoryFactory repositoryFactory,
            ISceneConfigurationRule sceneConfigurationRule,
            SceneDataPointConfigurationViewModelFactory createSceneDataPointConfigurationViewModel)
        : base(focusSelectionBuffer)
        {
            this.sceneConfiguration = model;
            parentChannel = parentChannelModel;
            this.serviceFactory = channelServiceFactory;
            this.repositoryFactory = repositoryFactory;
            this.sceneConfigurationRule = sceneConfigurationRule;
            this.createSceneDataPointConfigurationViewModel = createSceneDataPointConfigurationViewModel;

            // The external-change observer is attached only for a non-null model; its callback
            // swaps in the reported setting and copies its name into Name.
            if (this.sceneConfiguration != null)
            {
                // synchronize from external changes
                PropertyObserverFactory.CreateStatic(this.sceneConfiguration, () => this.sceneConfiguration.Name, this.UpdateSceneConfiguration)
                    .Register(this);
            }

            this.Model = model;
            this.SetNameProperties();

            // The command parameter is the name of the changed property; the same command is
            // handed to every data point view model, so their edits save through SaveSetting too.
            this.SaveCommand = new RelayCommand(this.SaveSetting, false);
            this.AddCommand = addCommand;
            this.AddCommandString = Sollemex.Resources.Resources.CreateSceneConfiguration;
            // Passes this view model itself to the outer delete command so its handler knows which
            // setting to remove.
            this.DeleteCommand = new RelayCommand(_ => deleteCommand.Execute(this), false);
            // Renaming works by putting the model id into the focus trigger, which moves focus and
            // selection to this item.
            this.RenameCommand = new RelayCommand(_ => this.FocusAndSelectionTrigger.Id = this.Model.Id, false);
            // Its can-execute predicate always returns false, so data point view models get a
            // reset command that never runs.
            this.ResetCommand = new RelayCommand(_ => { }, _ => false, false);

            // The parent channel must also be an ISceneSetModel or this cast throws; a view model
            // and a data point are paired when ParentEntityId equals EntityId.
            this.SceneDataPointConfigurationCollection = SyncedViewModelCollection<ISceneDataPoint, ISceneDataPointConfigurationViewModel>.Create(
                ((ISceneSetModel)parentChannelModel).SceneDataPoints,
                this.CreateSceneDataPointConfigurationViewModel,
                (sceneDataPointConfigurationViewModel, sceneDataPoint) => sceneDataPointConfigurationViewModel.Model.ParentEntityId == sceneDataPoint.EntityId);

            // When the model's name changes, name errors are cleared and the internal and display
            // names are refreshed.
            PropertyObserverFactory.CreateStatic(this.Model, () => this.Model.Name, _ => this.UpdateProperties())
                .Register(this);

            // For example, LogicalName "Ch1" and Index 3 give the automation id "Ch1_3".
            this.SetAutomationId(parentChannelModel.LogicalName + "_" + model.Index);
        }

        public ICommand SaveCommand { get; }

        public ICommand ResetCommand { get; }

        public ISceneSetting Model { get; }

        /// <summary>
        /// Gets a value indicating whether the exit value column should be displayed.
        /// </summary>
        /// <value><c>true</c> if the exit value column should be displayed; otherwise, <c>false</c>.</value>
        public bool ShowExitValueColumn => false;

        /// <summary>
        /// Gets a value indicating whether the Datapoint scene editor should be displayed.
        /// </summary>
        /// <value><c>true</c> if the Datapoint scene editor should be displayed; otherwise, <c>false</c>.</value>
        public bool DisplayDataPointSceneEditor => true;

        public bool IsEnabled => true;

        public IObservableCollection<ISceneDataPointConfigurationViewModel> SceneDataPointConfigurationCollection { get; set; }

        public override void Dispose()
        {
            (this.SceneDataPointConfigurationCollection as IDisposable)?.Dispose();
            // The synced collection is disposed before the listeners and the base, so nothing that
            // is still subscribed outlives them.
            this.WeakEventListenerCollection.DisposeItemsAndClear();

            base.Dispose();
        }

        public override void UpdateDetailView()
        {
            this.UpdateProperties();
        }

        private void UpdateSceneConfiguration(ISceneSetting config)
        {
            if (config != null)
            {
                this.sceneConfiguration = config;
                this.Name = this.sceneConfiguration.Name;
            }
        }

        private void SaveSetting(object propertyName)
        {
            var name = propertyName as string;
            // Without a "Name" parameter the save is reported as "TimerWasSaved" with the current
            // name as its only argument.
            var actionResult = "TimerWasSaved";
            var strings = new[] { this.Name };

            if (name == "Name")
            {
                // A pending name error cancels the whole save, including any data point changes.
                if (this.ErrorsContainer.GetErrors(() => this.Name).Any())
                {
                    return;
                }

                this.Name = this.Name.Trim();
                actionResult = "Renamed";
                strings = new[] { this.sceneConfiguration.Name, this.Name };
                this.sceneConfiguration.Name = this.Name;
            }

            // ExitValue and ExitDelay may be null; a null one counts as having no errors.
            if (this.HasErrors == false &&
                this.SceneDataPointConfigurationCollection.Any(vm =>
                    vm.Value.HasErrors ||
                    vm.Delay.HasErrors ||
                    vm.ExitValue?.HasErrors == true ||
                    vm.ExitDelay?.HasErrors == true) == false)
            {
                // The action result and strings describe the change; the service is disposed as
                // soon as the channel has been updated.
                using (var service = this.serviceFactory.Create(actionResult, strings))
                {
                    service.UpdateModel(this.parentChannel);
                }
            }
        }

        private ISceneDataPointConfigurationViewModel CreateSceneDataPointConfigurationViewModel(ISceneDataPoint newSceneDataPoint)
        {
            try
            {
                // Single throws InvalidOperationException when no configuration, or more than one,
                // matches this Index.
                return this.CreateSceneDataPointConfiguration(newSceneDataPoint);
            }
            catch (InvalidOperationException)
            {
                // The retry follows a single repair; if it still fails, the exception reaches the
                // caller.
                this.RepairSceneSetModel();
                return this.CreateSceneDataPointConfiguration(newSceneDataPoint);
            }
        }

        private ISceneDataPointConfigurationViewModel CreateSceneDataPointConfiguration(ISceneDataPoint newSceneDataPoint)
        {
            var configuration = newSceneDataPoint.SceneDataPointConfigurations.Single(sceneConfig => sceneConfig.Index == this.Model.Index);

            return this.createSceneDataPointConfigurationViewModel.Create(configuration, this.SaveCommand, this.ResetCommand);
        }

        private void RepairSceneSetModel()
        {
            using (var repo = this.repositoryFactory.CreateRepository())
            {
                // Only the parent channel is checked, and each repair message is logged as a
                // warning rather than shown.
                var messages = this.sceneConfigurationRule.CheckAndRepair(new List<IServiceObject> { this.parentChannel }, repo);
                foreach (var message in messages)
                {
                    Log.Warn(message);
                }
            }
        }

        private void UpdateProperties()
        {
            // Errors on Name are cleared before the names are refreshed and the change is raised,
            // so the view shows the model's name without stale validation.
            this.ErrorsContainer.ClearErrors(() => this.Name);
            this.SetNameProperties();
            this.RaisePropertyChanged(() => this.Name);
        }

        private void SetNameProperties()
        {
            this.InternalName = this.Model.Name;
            this.DisplayName = this.Model.Name;
        }
    }
}
