/*
 * Contract for a project-scope tab that exposes the visualization settings model, the KNX project
 * part model and a read-only IsChangeAble flag.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.Visualization.ViewModels
{
    public interface IVisualizationSettingsViewModel : IProjectScopeTabViewModel
    {
        IVisualizationSettingsModel Model { get; }
        IKnxProjectPartModel ProjectPartModel { get; }

        bool IsChangeAble { get; }
    }
}
