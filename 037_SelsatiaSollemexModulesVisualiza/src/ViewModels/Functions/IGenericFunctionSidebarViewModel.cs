/*
 * Contract for a function's sidebar view model. It exposes editable name, logical name, category
 * and selected visualization element, together with the element choices. It provides commands to
 * save the name, the logical name and the visualization type. It also exposes the underlying
 * function model, the trade selection with its available options, and datapoint view models keyed
 * by integer.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels.Functions
{
    public interface IGenericFunctionSidebarViewModel : IViewModel
    {
        string Name { get; set; }
        string LogicalName { get; set; }
        IVisualizationElement SelectedVisualizationElement { get; set; }
        string Type { get; }

        ICollection<IVisualizationElement> VisualizationElements { get; }

        System.Windows.Input.ICommand SaveNameCommand { get; }
        System.Windows.Input.ICommand SaveLogicalNameCommand { get; }
        System.Windows.Input.ICommand SaveVisualizationTypeCommand { get; }

        IFunctionModel Model { get; }

        // Trades
        ITradeDisplayViewModel SelectedTrade { get; set; }
        IEnumerable<ITradeDisplayViewModel> AvailableTrades { get; }

        IDictionary<int, IDatapointviewViewModel> DatapointViewCollection { get; }
        string Category { get; set; }
    }
}
