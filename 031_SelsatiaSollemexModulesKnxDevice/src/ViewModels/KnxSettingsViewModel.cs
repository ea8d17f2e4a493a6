/*
 * Presents the KNX system settings of the open project as a project-scope entry and applies
 * changes to its active state. RefreshViewModelData loads the model at construction and again on
 * each OpenedProjectEvent. It also copies IsActive from the model and watches the model's
 * IsActive. When HandleIsActiveChanged runs, one repository is opened, and the new state and the
 * application activation or deactivation are written. The change is then committed with a
 * change-log key. SaveChanges only queues the model update in the repository it is given.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.KnxDevices.Contracts.Services;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Prism.Events;
using Prism.Mvvm;

namespace Selsatia.Sollemex.Modules.KnxDevices.ViewModels
{
    public class KnxSettingsViewModel : ProjectScopeSystemViewModelBase, IKnxSettingsViewModel
    {
        private const string IconName = "SelsatiaIconChannelDatapointDatapoint";
        private readonly IKnxSystemSettingsService systemSettingsService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IApplicationActivationService applicationActivationService;

        public KnxSettingsViewModel(IKnxSystemSettingsService systemSettingsService, 
                                    IProjectScopeRelationObserver projectScopeRelationObserver,
                                    IEventAggregator eventAggregator, 
                                    IRepositoryFactory repositoryFactory, 
                                    IApplicationActivationService applicationActivationService)
            : base(projectScopeRelationObserver, SystemTypeEnum.Knx)
        {
            this.systemSettingsService = systemSettingsService;
            this.repositoryFactory = repositoryFactory;
            this.applicationActivationService = applicationActivationService;
            // Each newly opened project replaces SystemSettingsModel, so the view model follows
            // the current project.
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(_ => RefreshViewModelData());

            RefreshViewModelData();

            // Editing is allowed only when SystemType is among the observer's editable systems.
            UpdateIsChangeAble(projectScopeRelationObserver.EditableSystems.Contains(SystemType));
        }

        public IKnxSystemSettingsModel SystemSettingsModel { get; private set; }

        public override T GetModel<T>()
        {
            // Returns null when T is not compatible with the stored model.
            return SystemSettingsModel as T;
        }

        public override void SaveChanges(IRepository repository)
        {
            // Copies the view model's state into the model before Update; no commit happens here.
            SystemSettingsModel.IsActive = IsActive;
            repository.Update(SystemSettingsModel);
        }

        public override void HandleIsActiveChanged()
        {
            // The repository is disposed after the commit made inside either branch.
            using (var repository = repositoryFactory.CreateRepository())
            {
                if(IsActive)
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
        /// Sealed, so the call from the constructor cannot reach an override in a further derived
        /// class.
        /// </summary>
        public sealed override void RefreshViewModelData()
        {
            base.RefreshViewModelData();

            SystemSettingsModel = (IKnxSystemSettingsModel)systemSettingsService.SystemSettings;
            IsActive = SystemSettingsModel.IsActive;

            DisplayName = Selsatia.Sollemex.Resources.Resources.KnxSettings;
            GroupingHeader = Selsatia.Sollemex.Resources.Resources.ProjectScopeSystemSettingsHeader;
            SortIndex = 1;
            GroupingIndex = 1;
            IsSelectedDefault = false;
            Icon1ResourceKey = IconName;
            Id = SystemSettingsModel.Id;
            IsAvailable = true;

            // Keeps the view model's IsActive in step when the model's IsActive changes elsewhere.
            PropertyObserverFactory.CreateStatic(SystemSettingsModel, () => SystemSettingsModel.IsActive, _ => IsActiveChanged()).Register(this);
        }

        private void HandleDeactivation(IRepository repository)
        {
            // Application settings are deactivated before the inactive state is saved, the reverse
            // of the order in HandleActivation.
            applicationActivationService.DeactivateApplicationSettings(SystemType, repository);

            SaveChanges(repository);
            repository.SaveChanges("ChangeLogProjectScopeChanged");
        }

        private void HandleActivation(IRepository repository)
        {
            SaveChanges(repository);
            // Here the active state is saved first, then all applications of the system are
            // activated.
            applicationActivationService.ActivateAllApplications(SystemType, repository);
            repository.SaveChanges("ChangeLogProjectScopeChanged");
        }

        private void IsActiveChanged()
        {
            IsActive = SystemSettingsModel.IsActive;
            IsChangeableChanged();
        }

        private void IsChangeableChanged()
        {
            this.RaisePropertyChanged(() => IsChangeAble);
        }

        SystemTypeEnum IProjectScopeSystemSettingViewModel.SystemType { get { return SystemType; } }
    }
}
