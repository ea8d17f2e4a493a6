using System.ComponentModel;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Project
{
	/// <summary>
	/// Defines properties for the view model which encapsulates all logic and UI properties of an opened project
	/// </summary>
	public interface IOpenedProjectViewModel : IViewModel, INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the model.
		/// </summary>
		/// <value>The model.</value>
		IProjectModel Model { get; }

		/// <summary>
		/// Gets a value indicating whether the commissioning module is already visible once to show an hint to the user.
		/// </summary>
		/// <value>
		///   <c>true</c> if the commissioning module is already visible once; otherwise, <c>false</c>.
		/// </value>
		bool ShowCommissioningButtonHint { get; }
	}
}
