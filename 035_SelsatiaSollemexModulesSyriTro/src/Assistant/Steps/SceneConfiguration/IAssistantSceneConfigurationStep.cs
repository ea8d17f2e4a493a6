using Selsatia.Sollemex.Core.Contracts.Assistant;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration
{
    /// <summary>
    /// Assistant step for scene configuration; it is flagged necessary only while the open project
    /// holds at least one scene function.
    /// </summary>
    public interface IAssistantSceneConfigurationStep : IAssistantStep
    {
    }
}
