/*
 * Base for view configurations that call Configure whenever any application setting's IsActive
 * changes. Settings are fetched once in the constructor and again on each OpenedProjectEvent, and
 * each fetch registers one property observer per setting.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Contracts
{
	public abstract class ViewConfigurationBase : NotifyBindableBase, IViewConfiguration
	{
		private readonly IApplicationSettingsRepository<IApplicationSettingsModel> settingsRepository;

		private IObservableCollection<IApplicationSettingsModel> settingModels;

		protected ViewConfigurationBase(IApplicationSettingsRepository<IApplicationSettingsModel> settingsRepository, IEventAggregator eventAggregator)
		{
			this.settingsRepository = settingsRepository;
			GetNewSettings();
			eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe(_ => GetNewSettings());
		}

		private void GetNewSettings()
		{
			// Asks the repository with a null argument and replaces the held collection; a null
			// result registers no observers.
			settingModels = settingsRepository.GetApplicationsSettings(null);
			if (settingModels != null)
			{
				foreach (var setting in settingModels)
				{
					PropertyObserverFactory.CreateStatic(setting,
							() => setting.IsActive,
							_ => { Configure(); }
						)
						.Register(this);
				}
			}
		}

		/// <summary>
		/// Derived classes rebuild their view setup here; the setting observers call it with the
		/// default empty context.
		/// </summary>
		public abstract void Configure(string context = "");
	}
}
