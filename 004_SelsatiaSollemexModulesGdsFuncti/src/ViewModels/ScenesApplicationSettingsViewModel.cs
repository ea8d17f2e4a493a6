/*
 * Presents the project-scope on/off setting of the scenes application and keeps it in step with
 * the stored settings model. RefreshViewModelData reloads the model from the settings repository
 * and copies IsActive and fixed display data. It also registers an observer so later changes to
 * the model's IsActive flow back into the view model. It runs once in the constructor and again on
 * every OpenedProjectEvent. SaveChanges pushes IsActive into the model and queues it in a caller's
 * repository, while HandleIsActiveChanged commits it through a repository of its own.
 */
namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels
{
	using System.Linq;

	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Device;
	using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
	using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
	using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
	using Selsatia.Sollemex.Universal.Helper;

	using Prism.Events;

	using Selsatia.Sollemex.Universal.Infrastructure;

	public class ScenesApplicationSettingsViewModel : ProjectScopeApplicationViewModelBase, IScenesApplicationSettingsViewModel
	{
		private readonly IApplicationSettingsRepository<IScenesApplicationSettingsModel> settingsRepository;
		private readonly IRepositoryFactory repositoryFactory;

		public ScenesApplicationSettingsViewModel(IApplicationSettingsRepository<IScenesApplicationSettingsModel> settingsRepository, IProjectScopeRelationObserver projectScopeRelationObserver, IEventAggregator eventAggregator, IRepositoryFactory repositoryFactory)
			: base(projectScopeRelationObserver, ApplicationType.Scenes)
		{
			this.settingsRepository = settingsRepository;
			this.repositoryFactory = repositoryFactory;
			// A newly opened project brings its own settings model, so the view model reloads it
			// here.
			eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(openMessage =>
			{
				((IProjectScopeApplicationSettingViewModel)this).RefreshViewModelData();
			});

			((IProjectScopeApplicationSettingViewModel)this).RefreshViewModelData();
			// Whether the setting can be changed is decided here from whether EditableApplications
			// contains the Scenes type.
			base.UpdateIsChangeAble(projectScopeRelationObserver.EditableApplications.Contains(this.ApplicationType));
		}

		public IScenesApplicationSettingsModel ApplicationSettingModel { get; private set; }
		public override T GetModel<T>()
		{
			// Returns null when the model does not implement T.
			return this.ApplicationSettingModel as T;
		}
		/// <summary>
		/// Saves the toggled state at once with its own repository.
		/// </summary>
		public override void HandleIsActiveChanged()
		{
			using (var repository = this.repositoryFactory.CreateRepository())
			{
				// The repository is created and disposed here, so the toggle is stored without
				// waiting for a wider save.
				this.SaveChanges(repository);
				repository.SaveChanges("ChangeLogProjectScopeChanged");
			}
		}

		public override void SaveChanges(IRepository repository)
		{
			// The view's toggle is copied into the model before Update, so the repository receives
			// the current state.
			this.ApplicationSettingModel.IsActive = this.IsActive;
			repository.Update(this.ApplicationSettingModel);
		}

		public sealed override void RefreshViewModelData()
		{
			base.RefreshViewModelData();

			this.ApplicationSettingModel = this.settingsRepository.Get();
			this.IsActive = this.ApplicationSettingModel.IsActive;
			this.DisplayName = Resources.ScenesSettingsName;
			this.GroupingHeader = Selsatia.Sollemex.Resources.Resources.ProjectScopeApplicationSettingsHeader;
			this.SortIndex = 3;
			// The timer settings use SortIndex 2 with the same GroupingIndex 2, so both entries
			// share one group and differ only in sort position.
			this.GroupingIndex = 2;
			this.IsSelectedDefault = false;
			this.Icon1ResourceKey = "SelsatiaIconFunctionsScene";
			this.Id = this.ApplicationSettingModel.Id;

			this.IsAvailable = true;

			// Each refresh registers an observer on the model just loaded, so model-side changes
			// to IsActive reach IsActiveChanged.
			PropertyObserverFactory.CreateStatic(
				this.ApplicationSettingModel, () => this.ApplicationSettingModel.IsActive,
				_ => this.IsActiveChanged(),
				false)
				.Register(this);
		}

		private void IsActiveChanged()
		{
			// Mirrors the model into the view model, then signals that the changeable state may
			// have changed.
			this.IsActive = this.ApplicationSettingModel.IsActive;

			this.IsChangeableChanged();
		}

		ApplicationType IProjectScopeApplicationSettingViewModel.ApplicationType => base.ApplicationType;
	}
}
