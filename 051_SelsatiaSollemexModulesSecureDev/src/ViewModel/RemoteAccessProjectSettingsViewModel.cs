/*
 * Handles the project-scope settings entry that turns remote access on or off for the open
 * project. RefreshViewModelData loads its state from the current project. It runs once in the
 * constructor and again on each OpenedProjectEvent. It also watches the project's
 * IsRemoteAccessActive flag, so changes made elsewhere flow back into IsActive. Saving writes
 * IsActive into the project model, then into the project's SDA system settings, then into the SDA
 * application settings; the last two are written only when they exist. HandleIsActiveChanged runs
 * that save in its own repository and commits it at once.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Collections;
using log4net;
using Selsatia.Sollemex.Universal.Logging;
using Prism.Events;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.ViewModel
{
    public class RemoteAccessProjectSettingsViewModel : ProjectScopeSystemViewModelBase, IRemoteAccessProjectSettingsViewModel
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(RemoteAccessProjectSettingsViewModel));
        private readonly ICurrentProjectProvider projectProvider;
        private readonly IApplicationSettingsRepository<ISdaApplicationSettingsModel> settingsRepository;
        private readonly IRepositoryFactory repositoryFactory;
        private IProjectModel model;

        public RemoteAccessProjectSettingsViewModel(ICurrentProjectProvider projectProvider, IEventAggregator eventAggregator, IApplicationSettingsRepository<ISdaApplicationSettingsModel> settingsRepository, IProjectScopeRelationObserver projectScopeRelationObserver, IRepositoryFactory repositoryFactory)
            : base(projectScopeRelationObserver, SystemTypeEnum.Sda)
        {
            this.projectProvider = projectProvider;
            this.settingsRepository = settingsRepository;
            this.repositoryFactory = repositoryFactory;
            // model and IsActive belong to one project, so every newly opened project triggers a
            // full reload.
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(_ => RefreshViewModelData());

            RefreshViewModelData();
            ItemKey = "RemoteAccess";
        }

        /// <summary>
        /// Returns the current project model cast to T, or null when the model is not a T.
        /// </summary>
        public override T GetModel<T>()
        {
            return model as T;
        }

        /// <summary>
        /// The updates are only staged in the given repository, and the caller must commit them, as
        /// HandleIsActiveChanged does.
        /// </summary>
        public override void SaveChanges(IRepository repository)
        {
            UpdateProjectModel(repository);
            UpdateSystemSetting(repository);
            UpdateApplicationSetting(repository);
        }

        public override void HandleIsActiveChanged()
        {
            using (var repository = repositoryFactory.CreateRepository())
            {
                SaveChanges(repository);
                // Commits the three staged updates in a single call.
                repository.SaveChanges("ChangeLogProjectScopeChanged");
            }
        }

        public sealed override void RefreshViewModelData()
        {
            // Clears listeners left by an earlier refresh, such as the one on the previous
            // project's model, so repeated refreshes do not stack handlers.
            WeakEventListenerCollection.DisposeItemsAndClear();
            model = projectProvider.GetCurrentOpenedProject();

            DisplayName = Sollemex.Resources.Resources.RemoteAccess;
            GroupingHeader = Sollemex.Resources.Resources.ProjectScopeCommonSettingsHeader;

            SortIndex = 1;
            GroupingIndex = 3;
            IsSelectedDefault = false;
            Icon1ResourceKey = "SelsatiaIconSDAIcon";

            // Requires an open project, because model is used here without a null check.
            Id = model.Id;
            IsActive = model.IsRemoteAccessActive;
            IsAvailable = true;

            var currentSystemSettings = projectProvider.GetSystemSettings<ISdaSystemSettingsModel>();
            // The switch can be edited only when the project uses neither the portal nor OpenVPN
            // and SDA is not active; with UseOpenVPN true, for example, it stays locked. When the
            // SDA settings are missing, IsChangeAble keeps its earlier value and only an error is
            // logged.
            if(currentSystemSettings != null)
                IsChangeAble = !model.UseSelsatiaPortal && !model.UseOpenVPN && !currentSystemSettings.IsSdaActive;
            else 
                Log.Error($"Could not find SDA project part (system settings) for project '{projectProvider?.GetCurrentOpenedProject()?.EntityName}'.");

            // Keeps IsActive in step when the model's IsRemoteAccessActive changes outside this
            // view model.
            var listener = model.CreateStatic(() => model.IsRemoteAccessActive, m => IsActiveChanged());
            listener.Register(this);
        }

        private void IsActiveChanged()
        {
            IsActive = model.IsRemoteAccessActive;
            IsChangeableChanged();
        }

        private void UpdateProjectModel(IRepository repository)
        {
            // Writing the flag here also fires the listener registered in RefreshViewModelData,
            // which reads the same value back into IsActive.
            model.IsRemoteAccessActive = IsActive;
            repository.Update(model);
        }

        private void UpdateSystemSetting(IRepository repository)
        {
            var currentSystemSetting = projectProvider.GetSystemSettings<ISdaSystemSettingsModel>();
            // Skipped without notice when the project has no SDA system settings.
            if (currentSystemSetting != null)
            {
                currentSystemSetting.IsActive = IsActive;
                repository.Update(currentSystemSetting);
            }
        }

        private void UpdateApplicationSetting(IRepository repository)
        {
            var currentApplicationSetting = settingsRepository.Get();
            // Skipped without notice when no SDA application settings are stored.
            if (currentApplicationSetting != null)
            {
                currentApplicationSetting.IsActive = IsActive;
                repository.Update(currentApplicationSetting);
            }
        }

        #region IProjectScopeSystemSettingViewModel
        /// <summary>
        /// Explicit interface member that passes through the SDA system type given to the base
        /// constructor.
        /// </summary>
        SystemTypeEnum IProjectScopeSystemSettingViewModel.SystemType => base.SystemType;
        #endregion
    }
}
