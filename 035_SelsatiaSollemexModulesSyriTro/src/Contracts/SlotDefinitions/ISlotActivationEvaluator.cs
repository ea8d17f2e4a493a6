using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.SyriTro.Contracts.SlotDefinitions
{
    /// <summary>
    /// Contract of SlotActivationEvaluator.
    /// </summary>
    public interface ISlotActivationEvaluator
    {
        ISlotActivationResult UpdateActivation<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase sourceSlotModel, string selectedOperationId) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
        ISlotActivationResult ClearActivation<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase sourceSlotModel) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
        IEnumerable<ISlotModelBase> GetRelatedSlots<TSlotHost>(TSlotHost slotHostModel, ISlotModelBase slotModelBase) where TSlotHost : ISlotHostModel, IParameterSetsHostModel, IServiceObject;
    }
}
