using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration
{
    /// <summary>
    /// Supplies the next scene tile; matching and configurability share one test taken from
    /// AssistantSceneConfigurationStep.
    /// </summary>
    internal interface INextSceneProvider
    {
        IServiceObject GetNext(IIdObject currentLocation, IIdObject selectedItemId);
    }
}
