using System.ComponentModel;

using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;

using Prism.Regions;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Ui.Interfaces.Project
{
	/// <summary>
	/// Incarnator of an opened <see cref="IProjectModel"/>.
	/// </summary>
	/// <seealso cref="Universal.Interfaces.Core.IViewModelIncarnator{Selsatia.Sollemex.Core.Contracts.Projects.IProjectViewModel}" />
	/// <seealso cref="Prism.Regions.INavigationAware" />
	/// <seealso cref="System.ComponentModel.INotifyPropertyChanged" />
	public interface IProjectViewModelIncarnator : IViewModelIncarnator<IProjectViewModel, IProjectModel>, INavigationAware, INotifyPropertyChanged
	{
		/// <summary>
		/// Gets the selected index.
		/// </summary>
		/// <value>The selected index.</value>
		int SelectedIndex { get; }
	}
}
