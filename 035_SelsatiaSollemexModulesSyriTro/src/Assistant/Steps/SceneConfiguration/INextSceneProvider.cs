using System;
using System.Windows;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration
{
    /// <summary>
    /// Supplies the next scene tile; matching and configurability share one test taken from
    /// AssistantSceneConfigurationStep.
    /// </summary>
    internal interface INextSceneProvider
    {

    }
}
