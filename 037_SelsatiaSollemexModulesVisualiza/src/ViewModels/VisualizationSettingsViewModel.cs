/*
 * Backs the visualization application's tile among the project-scope settings. It holds the
 * settings model loaded from the settings repository and mirrors that model's IsActive into the
 * base view model. Saving writes the view model's state back into the model. Refresh runs once at
 * construction and again on every OpenedProjectEvent: it reloads the model, reapplies the tile's
 * display values, and registers an observer so later model changes flow back. Toggling the tile
 * saves at once through a repository made only for that save.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Operations;
using Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Helper;
using Prism.Events;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels
{
    public class VisualizationSettingsViewModel : ProjectScopeApplicationViewModelBase,
        IVisualizationSettingsViewModel
    {
        #region Members

        /// <summary>
        /// Source of the settings model; it is read anew on every refresh.
        /// </summary>
        private readonly IApplicationSettingsRepository<IVisualizationApplicationSettingsModel> settingsRepository;

        /// <summary>
        /// Creates the short-lived repository used when the active state is toggled.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;

        #endregion

        #region Constructor

        /// <inheritdoc />
        public VisualizationSettingsViewModel(IApplicationSettingsRepository<IVisualizationApplicationSettingsModel> settingsRepository,
            IProjectScopeRelationObserver projectScopeRelationObserver,
            IEventAggregator eventAggregator,
            IRepositoryFactory repositoryFactory) : base(projectScopeRelationObserver, ApplicationType.Visu)
        {
            this.settingsRepository = settingsRepository;
            this.repositoryFactory = repositoryFactory;

            // Each opened project reloads the settings; the event payload is ignored.
            eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(_ => { RefreshViewModelData(); });

            RefreshViewModelData();
            // The tile is changeable only when the observer lists the Visu application among the
            // editable ones.
            UpdateIsChangeAble(projectScopeRelationObserver.EditableApplications.Contains(ApplicationType));
        }

        #endregion

        #region IVisualizationSettingsViewModel

        /// <inheritdoc />
        public IVisualizationApplicationSettingsModel ProjectSettingModel { get; private set; }

        #endregion

        #region IProjectScopeItemViewModel

        /// <inheritdoc />
        public override T GetModel<T>()
        {
            // The "as" cast yields null for any T the settings model does not implement.
            return ProjectSettingModel as T;
        }

        /// <inheritdoc />
        public override void SaveChanges(IRepository repository)
        {
            // Direction here is view model to model, the reverse of the refresh, so the user's
            // toggle wins over the stored value.
            this.ProjectSettingModel.IsActive = IsActive;
            repository.Update(ProjectSettingModel);
        }

        /// <summary>
        /// Saves the toggled state at once with its own repository.
        /// </summary>
        public override void HandleIsActiveChanged()
        {
            // The using block disposes the repository right after the commit, which uses the
            // change-log key passed to SaveChanges.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                SaveChanges(repository);
                repository.SaveChanges("ChangeLogProjectScopeChanged");
            }
        }

        /// <inheritdoc />
        public sealed override void RefreshViewModelData()
        {
            base.RefreshViewModelData();

            // The model object is replaced on each refresh, so references to an earlier one no
            // longer track the view model.
            this.ProjectSettingModel = this.settingsRepository.Get();
            IsActive = ProjectSettingModel.IsActive;

            DisplayName = Properties.Resources.VisualizationTileName;
            GroupingHeader = Resources.Resources.ProjectScopeApplicationSettingsHeader;
            SortIndex = 1;
            GroupingIndex = 2;
            IsSelectedDefault = false;
            Icon1ResourceKey = "SelsatiaIconFunctionsVisualization";

            // The tile's Id mirrors the settings model's Id.
            Id = ProjectSettingModel.Id;
            IsAvailable = true;

            // A new observer is registered for the freshly loaded model, so a later change to its
            // IsActive calls IsActiveChanged.
            PropertyObserverFactory.CreateStatic(ProjectSettingModel, () => this.ProjectSettingModel.IsActive, c => IsActiveChanged(), false)
                .Register(this);
        }

        /// <inheritdoc />
        ApplicationType IProjectScopeApplicationSettingViewModel.ApplicationType => ApplicationType;

        #endregion

        #region EventHandler

        /// <summary>
        ///     Event handler method for changes for the <see cref="IVisualizationApplicationSettingsModel" />.
        /// </summary>
        private void IsActiveChanged()
        {
            // The model's flag is copied into the view model, then IsChangeableChanged is raised.
            IsActive = this.ProjectSettingModel.IsActive;
            IsChangeableChanged();
        }
        #endregion
    }
}
