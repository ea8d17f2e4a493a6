using Selsatia.Sollemex.Core.Contracts.VisuAccess;
using Selsatia.Sollemex.Universal.Collections;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.ViewModels.VisuAccess
{
    /// <summary>
    /// A location in the visualization user-access tree, with the access of the functions below it.
    /// </summary>
    public interface IVisuUserLocationAccessViewModel : IVisuUserAccessItemViewModel
    {
        IObservableCollection<IVisuUserAccessItemViewModel> Items { get; }

        bool? HasAccess { get; }

        int FunctionsTotal { get; }

        int FunctionsAccessible { get; }

        int RelatedFunctionsTotal { get; }

        int RelatedFunctionsAccessible { get; }
    }
}
