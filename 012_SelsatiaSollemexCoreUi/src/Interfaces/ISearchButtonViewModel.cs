/*
 * Contract for a button that starts device discovery and shows editable content.
 */
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Ui.Interfaces
{

	public interface ISearchButtonViewModel
	{
		ICommand StartDiscoveryCommand { get; }
		string Content { get; set; }
	}
}
