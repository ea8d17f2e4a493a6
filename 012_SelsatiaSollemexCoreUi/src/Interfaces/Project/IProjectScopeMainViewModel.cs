using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Ui.Project;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Project
{
	/// <summary>
	/// Interface for the scope settings viewmodel.
	/// </summary>
	public interface IProjectScopeMainViewModel : IProjectSettingsViewModelBase
	{
		/// <summary>
		/// Gets the setting control view models.
		/// </summary>
		/// <value>
		/// The setting control view models.
		/// </value>
		IEnumerable<IScopeItemSettingsControlViewModel> SettingControlViewModels { get; }

		/// <summary>
		/// Gets a value indicating whether this instance is visible.
		/// </summary>
		/// <value>
		///   <c>true</c> if this instance is visible; otherwise, <c>false</c>.
		/// </value>
		bool IsVisible { get; }

		/// <summary>
		/// Updates the viewmodels.
		/// </summary>
		void UpdateViewModels();
	}
}
