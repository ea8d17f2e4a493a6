using System.ComponentModel;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Service
{
	/// <summary>
	/// Defines methods for the visibility provider of the project scope settings
	/// </summary>
	/// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
	public interface IProjectSettingsVisibilityProvider: INotifyPropertyChanged
	{
		/// <summary>
		/// Gets a value indicating whether the tab for the project opened project scope is visible
		/// </summary>
		/// <value>
		///   <c>true</c> if [show project scope tab]; otherwise, <c>false</c>.
		/// </value>
		bool ShowProjectScopeTab { get; }
	}
}
