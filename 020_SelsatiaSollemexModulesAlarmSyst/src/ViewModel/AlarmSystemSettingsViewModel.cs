using System.Linq;
using System.Windows.Input;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Operations;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Prism.Events;

using Selsatia.Sollemex.Universal.Infrastructure;
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    /// <summary>
    /// Settings tile of the alarm system in the project scope: its IsActive flag keeps the system settings and the
    /// application settings in step, and its further settings switch VdS conformity, the security guard and KNX.
    /// </summary>
    public class AlarmSystemSettingsViewModel : ProjectScopeSystemViewModelBase, IAlarmSystemSettingsViewModel
    {
        private readonly IApplicationSettingsRepository<IAlarmApplicationSettingsModel> settingsRepository;
        private readonly IAlarmSystemSettingsService systemSettingsService;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IApplicationActivationService applicationActivationService;
        private readonly ISecurityGuardOperations securityGuardOperations;
        private readonly IActivateKnxOperation activateKnxOperation;

        public AlarmSystemSettingsViewModel(
            IApplicationSettingsRepository<IAlarmApplicationSettingsModel> settingsRepository,
            IProjectScopeRelationObserver projectScopeRelationObserver,
            IAlarmSystemSettingsService systemSettingsService,
            IEventAggregator eventAggregator,
            IRepositoryFactory repositoryFactory,
            IApplicationActivationService applicationActivationService,
            ISecurityGuardOperations securityGuardOperations,
            IActivateKnxOperation activateKnxOperation)
            : base(projectScopeRelationObserver, SystemTypeEnum.Alarm)
        {
            this.settingsRepository = settingsRepository;
            this.systemSettingsService = systemSettingsService;
            this.repositoryFactory = repositoryFactory;
            this.applicationActivationService = applicationActivationService;
            this.securityGuardOperations = securityGuardOperations;
            this.activateKnxOperation = activateKnxOperation;
            AllowVdsCommand = new RelayCommand(_ => SaveSetting(repository => SystemSettingsModel.VdsConformity = VdsConformity));
            UseSecurityGuardCommand = new RelayCommand(_ => SaveSetting(SaveSecurityGuard));
            UseKnxCommand = new RelayCommand(_ => SaveSetting(repository => activateKnxOperation.SaveUseKnx(repository, SystemSettingsModel, UseKnx)));
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(_ => RefreshViewModelData());
            RefreshViewModelData();
            UpdateIsChangeAble(projectScopeRelationObserver.EditableSystems.Contains(SystemType));
        }

        public IAlarmApplicationSettingsModel ProjectSettingModel { get; private set; }

        public IAlarmSystemSettingsModel SystemSettingsModel { get; private set; }

        public bool VdsConformity
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool SecurityGuard
        {
            get => Get<bool>();
            set => Set(value);
        }

        public bool UseKnx
        {
            get => Get<bool>();
            set => Set(value);
        }

        public ICommand AllowVdsCommand { get; }

        public ICommand UseSecurityGuardCommand { get; }

        public ICommand UseKnxCommand { get; }

        public override T GetModel<T>() => SystemSettingsModel as T;

        public override void SaveChanges(IRepository repository)
        {
            SystemSettingsModel.IsActive = IsActive;
            repository.Update(SystemSettingsModel);
            ProjectSettingModel.IsActive = IsActive;
            repository.Update(ProjectSettingModel);
        }

        public override void HandleIsActiveChanged()
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                if (IsActive)
                {
                    SaveChanges(repository);
                    applicationActivationService.ActivateAllApplications(SystemType, repository);
                }
                else
                {
                    applicationActivationService.DeactivateApplicationSettings(SystemType, repository);
                    SaveChanges(repository);
                }

                repository.SaveChanges("ChangeLogProjectScopeChanged");
            }
        }

        public sealed override void RefreshViewModelData()
        {
            base.RefreshViewModelData();
            SystemSettingsModel = (IAlarmSystemSettingsModel)systemSettingsService.SystemSettings;
            ProjectSettingModel = settingsRepository.Get();
            IsActive = SystemSettingsModel.IsActive;
            VdsConformity = SystemSettingsModel.VdsConformity;
            SecurityGuard = SystemSettingsModel.SecurityGuard;
            UseKnx = SystemSettingsModel.UseKnx;
            DisplayName = Selsatia.Sollemex.Resources.Resources.AlarmSystem;
            GroupingHeader = Selsatia.Sollemex.Resources.Resources.ProjectScopeSystemSettingsHeader;
            SortIndex = 1;
            GroupingIndex = 1;
            IsSelectedDefault = false;
            Icon1ResourceKey = "SelsatiaIconAlarm";
            Id = SystemSettingsModel.Id;
            IsAvailable = true;
            PropertyObserverFactory.CreateStatic(SystemSettingsModel, () => SystemSettingsModel.IsActive, _ => IsActive = SystemSettingsModel.IsActive, false).Register(this);
        }

        /// <summary>
        /// The security guard user exists exactly while the setting is on.
        /// </summary>
        private void SaveSecurityGuard(IRepository repository)
        {
            SystemSettingsModel.SecurityGuard = SecurityGuard;
            if (SecurityGuard)
            {
                securityGuardOperations.EnableSecurityGuard(repository);
            }
            else
            {
                securityGuardOperations.DeleteSecurityGuard(repository);
            }
        }

        private void SaveSetting(System.Action<IRepository> change)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                change(repository);
                repository.Update(SystemSettingsModel);
                repository.SaveChanges("ChangeLogProjectScopeChanged");
            }
        }

        SystemTypeEnum IProjectScopeSystemSettingViewModel.SystemType => SystemType;
    }
}
