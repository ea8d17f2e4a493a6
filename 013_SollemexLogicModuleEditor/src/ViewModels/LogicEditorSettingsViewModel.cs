/*
 * Presents the logic application's entry among the project scope application settings and keeps
 * its active flag in step with the stored settings model. RefreshViewModelData loads the model
 * from the settings repository, copies IsActive and the tile's display values into the view model,
 * and registers an observer on the model's IsActive. When that flag changes on the model,
 * IsActiveChanged copies it back and raises a change notification for IsChangeAble.
 * HandleIsActiveChanged writes the view model's flag into the model and commits it through a new
 * repository from the factory.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Sollemex.LogicModule.Editor.Properties;
using Prism.Events;
using Selsatia.Sollemex.Universal.Helper;

namespace Sollemex.LogicModule.Editor.ViewModels
{
    public class LogicEditorSettingsViewModel : ProjectScopeApplicationViewModelBase, ILogicEditorSettingsViewModel
    {
        private readonly IApplicationSettingsRepository<IApplicationSettingsModel> settingsRepository;
        private readonly IRepositoryFactory repositoryFactory;

        /// <summary>
        /// A null settingsRepository throws ArgumentNullException. Data is loaded once here and
        /// again each time an OpenedProjectEvent is published. The tile is changeable only when the
        /// observer's EditableApplications contains this view model's ApplicationType.
        /// </summary>
        public LogicEditorSettingsViewModel(
            IApplicationSettingsRepository<IApplicationSettingsModel> settingsRepository,
            IProjectScopeRelationObserver projectScopeRelationObserver,
            IEventAggregator                                          eventAggregator,
            IRepositoryFactory                                        repositoryFactory)
        : base(projectScopeRelationObserver, ApplicationType.Logic)
        {
            this.settingsRepository = settingsRepository;
            this.repositoryFactory = repositoryFactory;

            if (settingsRepository == null)
                throw new ArgumentNullException(nameof(settingsRepository), @"The settingsRepository is null. Failed to created LogicEditorSettingsViewModel");

            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(_ => this.RefreshViewModelData());

            this.RefreshViewModelData();
            this.UpdateIsChangeAble(projectScopeRelationObserver.EditableApplications.Contains(this.ApplicationType));
        }

        public IApplicationSettingsModel ApplicationSettingModel { get; private set; }
        public override            T     GetModel<T>()       => this.ApplicationSettingModel as T;

        /// <summary>
        /// SaveChanges only queues the update, so the commit here is what persists the flag, under
        /// the change log key given. The repository is disposed when the using block ends.
        /// </summary>
        public override void HandleIsActiveChanged()
        {
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                this.SaveChanges(repository);
                repository.SaveChanges("ChangeLogProjectScopeChanged");
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1",
            Justification = "Class is derived from base class where method is virtual")]
        public          override void SaveChanges(IRepository repository)
        {
            this.ApplicationSettingModel.IsActive = this.IsActive;
            repository.Update(this.ApplicationSettingModel);
        }

        public sealed override void RefreshViewModelData()
        {
            // The base refresh runs first, and then the freshly loaded model's flag replaces
            // whatever IsActive the view model held.
            base.RefreshViewModelData();

            this.ApplicationSettingModel = this.settingsRepository.Get();

            this.IsActive = this.ApplicationSettingModel.IsActive;

            this.DisplayName       = Resources.LogicProjectScopeTileName;
            this.GroupingHeader    = Selsatia.Sollemex.Resources.Resources.ProjectScopeApplicationSettingsHeader;
            this.SortIndex         = 4;
            this.GroupingIndex     = 2;
            this.IsSelectedDefault = false;
            this.Icon1ResourceKey  = "SelsatiaIconLogicMain";
            this.Id                = this.ApplicationSettingModel.Id;

            this.IsAvailable = true;

            // The observer is tied to the model loaded just above. When that model's IsActive
            // changes, IsActiveChanged runs and refreshes both IsActive and the IsChangeAble
            // binding.
            var toCall = new Action<IApplicationSettingsModel>(_ => this.IsActiveChanged());
            PropertyObserverFactory.CreateStatic(this.ApplicationSettingModel,
                                          () => this.ApplicationSettingModel.IsActive,
                                          toCall,
                                          false).Register(this);
        }

        private void IsActiveChanged()
        {
            this.IsActive = this.ApplicationSettingModel.IsActive;
            this.IsChangeableChanged();
        }

        private void IsChangeableChanged() => this.RaisePropertyChanged(() => this.IsChangeAble, this.RaisePropertyChanged);

        ApplicationType IProjectScopeApplicationSettingViewModel.ApplicationType => this.ApplicationType;
    }
}
