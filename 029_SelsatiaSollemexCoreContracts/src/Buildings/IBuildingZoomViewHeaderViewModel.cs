/*
 * Header view model with a command that navigates to the parent, editable header text and
 * visibility, and a read-only icon resource.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts.Buildings
{
	public interface IBuildingZoomViewHeaderViewModel
	{
		ICommand NavigateToParentCommand { get; }
		string Header { get; set; }
		bool ShowHeader { get; set; }
		string IconResource { get; }
	}
}
