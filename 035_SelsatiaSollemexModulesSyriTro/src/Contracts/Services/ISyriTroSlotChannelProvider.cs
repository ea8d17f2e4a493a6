using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Finds the channels of a slot host that belong to a selected operation id, with different
    /// lookup rules for components and sub-devices.
    /// </summary>
    public interface ISyriTroSlotChannelProvider
    {
        IEnumerable<IChannelModel> GetChannelOfSelectedId<TSlotHost>(TSlotHost slotHostModel, string selectedOperationId, IRepository repository = default) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
    }
}
