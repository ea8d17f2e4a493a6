using System.Collections.Generic;
using Prism.Events;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Mvvm;
using log4net;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using System.Collections.Specialized;
using System.Linq;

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
