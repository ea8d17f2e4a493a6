using Prism.Regions;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
    /// <summary>
    /// Incarnator of an assistant step's view model: the step views take it as their DataContext, and it keeps the step
    /// alive while the assistant navigates between steps.
    /// </summary>
    public interface IAssistantViewModelIncarnator<out T> : IViewModelIncarnator<T>, IRegionMemberLifetime
    {
    }
}
