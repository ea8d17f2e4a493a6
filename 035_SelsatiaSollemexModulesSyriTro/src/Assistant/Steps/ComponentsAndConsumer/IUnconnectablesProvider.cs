/*
 * Validates connections, optionally against a given repository (null by default), and reports the
 * results through IUnconnectablesResult.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer
{
    internal interface IUnconnectablesProvider
    {
        IUnconnectablesResult ValidateConnections(IRepository repository = null);
    }

    /// <summary>
    /// Holds the consumer channel view models and slot host actuators found by validation, and
    /// whether a sensor is present.
    /// </summary>
    public interface IUnconnectablesResult
    {
        IEnumerable<IChannelviewModel> Consumers { get; }

        IEnumerable<ISlotHostModel> Actuators { get; }

        bool ContainsSensor { get; }
    }
}
