/*
 * Sidebar view model over a model that is both a service object and a named entity. The out
 * variance lets a sidebar for a derived model stand in where one for its base is expected. Name,
 * logical name and icon are editable, and each has its own save command.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using System.Collections.Generic;
using System.Windows.Input;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface IGenericSidebarViewModel<out TModel> where TModel : class, IServiceObject, INamedEntity
    {
        IIdObject Id { get;  }
        TModel Model { get;  }
        string Name { get; set; }
        string LogicalName { get; set; }
        bool ShowLogicalName { get;  }
        bool LogicalNameReadOnly { get; }

        IEnumerable<IVisualizationElement> IconList { get; }
        IVisualizationElement SelectedIcon { get; set; }

        ICommand SaveNameCommand { get; }
        ICommand SaveLogicalNameCommand { get; }
        ICommand SaveIconCommand { get; }

        string Type { get; }
        string Category { get; }
    }
}
