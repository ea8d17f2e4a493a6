using System.Collections.Generic;
using System.Windows.Input;

using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Core.Contracts.Components
{
    /// <summary>
    /// A sidebar to view and edit parameters, datapoints and slot definitions of a single <see cref="IComponentModel"/> model
    /// </summary>
    public interface IComponentSideBarViewModel : IParameterHostSidebarViewModel, IGenericSidebarViewModel<IGenericParameterHostModel>
    {
        /// <summary>
        /// Channel reference types that may be added, shown when ShowChannelRefTypes is true.
        /// </summary>
        IEnumerable<IChannelRefTypeViewModel> ChannelRefTypes { get; }
        IEnumerable<IComponentTargetViewModel> Targets { get; }
        bool ShowChannelRefTypes { get; }
        bool ShowConnectionAssignment { get; }
        bool HasConnections { get; }
        bool HighlightConnections { get; }
        ISlotTableHostViewModel SlotTableHost { get; set; }
        /// <summary>
        /// Opens the connection view.
        /// </summary>
        ICommand OpenConnectionsCommand { get; }
    }
}
