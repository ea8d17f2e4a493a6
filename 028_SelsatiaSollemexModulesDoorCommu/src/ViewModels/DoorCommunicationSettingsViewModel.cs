/*
 * View model for the door communication tile in the project scope system settings, keeping its
 * IsActive flag in step with the Dcs system settings model and the application settings model.
 * Data is loaded in the constructor and reloaded on every OpenedProjectEvent, which also
 * re-registers an observer on the system settings model's IsActive. Toggling IsActive opens a
 * repository and runs activation or deactivation. Each writes the flag to both models and commits
 * with the "ChangeLogProjectScopeChanged" key.
 */
using System;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.DoorCommunication.Contracts.Models;
using Selsatia.Sollemex.Modules.DoorCommunication.Services;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.DoorCommunication.ViewModels
{
    public class DoorCommunicationSettingsViewModel : ProjectScopeSystemViewModelBase, IDoorCommunicationSettingsViewModel
    {
        private readonly IApplicationSettingsRepository<IDoorCommunicationApplicationSettingsModel> settingsRepository;
        private readonly IDoorCommunicationSystemSettingsService systemSettingsService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IApplicationActivationService applicationActivationService;

        public IDoorCommunicationApplicationSettingsModel ApplicationSettingModel { get; private set; }
        public IDoorCommunicationSystemSettingsModel SystemSettingsModel { get; private set; }

        public DoorCommunicationSettingsViewModel(
            IApplicationSettingsRepository<IDoorCommunicationApplicationSettingsModel> settingsRepository,
            IProjectScopeRelationObserver projectScopeRelationObserver,
            IDoorCommunicationSystemSettingsService systemSettingsService,
            IEventAggregator eventAggregator,
            IRepositoryFactory repositoryFactory,
            IApplicationActivationService applicationActivationService)
            : base(projectScopeRelationObserver, SystemTypeEnum.Dcs)
        {
            this.settingsRepository = settingsRepository;
            this.systemSettingsService = systemSettingsService;
            this.repositoryFactory = repositoryFactory;
            this.applicationActivationService = applicationActivationService;
            // Reloads the models whenever a project is opened, so the tile shows that project's
            // settings and not the ones loaded at construction.
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(_ => RefreshViewModelData());
            RefreshViewModelData();

            // The tile is editable only when the observer lists the Dcs system type among the
            // editable systems.
            UpdateIsChangeAble(projectScopeRelationObserver.EditableSystems.Contains(SystemType));
        }

        public override T GetModel<T>()
        {
            // Returns null when T is not a type the system settings model can be cast to.
            return SystemSettingsModel as T;
        }

        /// <summary>
        /// Writes IsActive to both models and queues their updates; nothing is committed here, so
        /// the caller must call SaveChanges on the repository.
        /// </summary>
        public override void SaveChanges(IRepository repository)
        {
            SystemSettingsModel.IsActive = IsActive;
            repository.Update(SystemSettingsModel);
            
            ApplicationSettingModel.IsActive = IsActive;
            repository.Update(ApplicationSettingModel);
        }

        /// <summary>
        /// Each toggle uses its own repository, committed inside the chosen handler and disposed
        /// afterwards.
        /// </summary>
        public override void HandleIsActiveChanged()
        {
            using(IRepository repository = repositoryFactory.CreateRepository())
            {
                if (IsActive)
                {
                    HandleActivation(repository);
                }
                else
                {
                    HandleDeactivation(repository);
                }
            }
        }


        /// <summary>
        /// Also called from the constructor; being sealed, no derived class can override this
        /// virtual call made during construction.
        /// </summary>
        public sealed override void RefreshViewModelData()
        {
            base.RefreshViewModelData();
            // The cast throws if the service's settings object does not implement
            // IDoorCommunicationSystemSettingsModel.
            this.SystemSettingsModel = (IDoorCommunicationSystemSettingsModel)systemSettingsService.SystemSettings;
            ApplicationSettingModel = settingsRepository.Get();
            // The initial state comes from the system settings model, not from the application
            // settings model.
            this.IsActive = SystemSettingsModel.IsActive;
            DisplayName = Resources.Resources.DoorCommunicationTileName;
            GroupingHeader = Resources.Resources.ProjectScopeSystemSettingsHeader;
            SortIndex = 2;
            GroupingIndex = 1;
            IsSelectedDefault = false;
            Icon1ResourceKey = "SelsatiaIconFunctionsKey";
            Id = SystemSettingsModel.Id;
            IsAvailable = true;
            // Registers an observer on the model just loaded, so changes to the current model's
            // IsActive reach this view model.
            registerProperty();
        }

        private void HandleDeactivation(IRepository repository)
        {
            // On deactivation the application settings are deactivated before the flags are
            // written. Both steps then land in one commit.
            applicationActivationService.DeactivateApplicationSettings(SystemType, repository);
            SaveChanges(repository);
            repository.SaveChanges("ChangeLogProjectScopeChanged");
        }
        
        private void HandleActivation(IRepository repository)
        {
            // On activation the flags are written to the models first, and only then are all
            // applications activated; the commit includes both.
            SaveChanges(repository);
            applicationActivationService.ActivateAllApplications(SystemType, repository);
            repository.SaveChanges("ChangeLogProjectScopeChanged");
        }

        private void registerProperty()
        {
            // Calls OnSystemSettingsModelChanged whenever the system settings model's IsActive
            // changes.
            PropertyObserverFactory.CreateStatic(SystemSettingsModel, () => SystemSettingsModel.IsActive, OnSystemSettingsModelChanged, false).Register(this);
        }

        private void OnSystemSettingsModelChanged(IDoorCommunicationSystemSettingsModel _)
        {
            IsActiveChanged();
        }

        private void IsActiveChanged()
        {
            // Copies the flag from the model back into IsActive, then raises the changeability
            // notification.
            IsActive = SystemSettingsModel.IsActive;
            IsChangeableChanged();
        }

        /// <summary>
        /// Exposes the Dcs system type passed to the base constructor through the interface.
        /// </summary>
        SystemTypeEnum IProjectScopeSystemSettingViewModel.SystemType => SystemType;
    }
}
