using Selsatia.Sollemex.Core.Contracts.Channel;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Caches, per function of the open SyriTro project, whether it is shown as a grouped sensor
    /// visualization, and keeps the cache in step with the function collection.
    /// </summary>
    public interface ISyriTroConsumerProvider
    {
        bool IsGroupingVisualization(IFunctionModel consumer);
    }
}
