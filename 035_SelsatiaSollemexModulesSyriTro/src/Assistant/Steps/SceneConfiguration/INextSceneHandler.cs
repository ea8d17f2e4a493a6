/*
 * Advances to the next scene through one parameterless Execute call, the same shape that
 * INextComponentHandler uses for the configuration step.
 */
using System.Runtime.CompilerServices;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration
{
    public interface INextSceneHandler
    {
        void Execute();
    }
}
