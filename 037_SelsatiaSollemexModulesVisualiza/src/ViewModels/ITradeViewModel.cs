/*
 * Contract for a trade's view model: an editable entity name, a read-only type, the trade model, a
 * selected icon from its icon set, and commands to update the name and the icon.
 */
using System.Collections.Generic;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels
{
    public interface ITradeViewModel
    {
        string EntityName { get; set; }
        string Type { get; }
        ITradeModel Model { get; }
        IVisualizationElement SelectedIcon { get; set; }
        ICollection<IVisualizationElement> IconSet { get; }

        ICommand UpdateNameCommand { get; }
        ICommand UpdateIconCommand { get; }
    }
}
