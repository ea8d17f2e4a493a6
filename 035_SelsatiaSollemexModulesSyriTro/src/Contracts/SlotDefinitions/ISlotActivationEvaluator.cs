using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions
{
    /// <summary>
    /// Works out which slots of a slot host become active or inactive when an operation is selected or cleared.
    /// </summary>
    public interface ISlotActivationEvaluator
    {
        ISlotActivationResult UpdateActivation<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase sourceSlotModel, string selectedOperationId) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
        IEnumerable<ISlotModelBase> GetRelatedSlots<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModelBase) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
    }
}
