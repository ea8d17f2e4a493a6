using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.Services
{
    /// <summary>
    /// Remembers the consumer last connected to a component and gives the entity a selection list scrolls to.
    /// </summary>
    public interface IScrollIntoViewEntityProvider
    {
        void Add(IIdObject component, ISlotConnectableChannel consumer);

        IResult GetTarget(IIdObject component, ISlotModelBase slot);
    }
}
