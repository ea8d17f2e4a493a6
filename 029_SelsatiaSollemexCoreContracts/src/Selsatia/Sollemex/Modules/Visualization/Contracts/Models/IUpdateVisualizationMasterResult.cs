using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Infrastructure;

namespace Selsatia.Sollemex.Modules.Visualization.Contracts.Models
{
    /// <summary>
    /// The outcome of switching the visualization master: the message level, the old and new
    /// master and the text to show (implemented by the visualization module's
    /// UpdateVisualizationMasterResult).
    /// </summary>
    public interface IUpdateVisualizationMasterResult
    {
        InfoMessageEventLevel Result { get; }

        IPhysicalDeviceModel OldMaster { get; }

        IPhysicalDeviceModel NewMaster { get; }

        string Message { get; }
    }
}
