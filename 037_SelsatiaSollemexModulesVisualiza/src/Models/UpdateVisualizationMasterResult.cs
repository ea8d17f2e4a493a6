/*
 * Carries an outcome: a message level, the old and new master devices and a message text. The
 * internal setters let only code in this assembly fill it in.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;

namespace Selsatia.Sollemex.Modules.Visualization.Models
{
    public class UpdateVisualizationMasterResult : IUpdateVisualizationMasterResult
    {
        public InfoMessageEventLevel Result { get; internal set; }

        public IPhysicalDeviceModel OldMaster { get; internal set; }

        public IPhysicalDeviceModel NewMaster { get; internal set; }

        public string Message { get; internal set; }
    }
}
