/*
 * Scene configuration step view model contract: initial, building and Prism navigation awareness
 * plus a settable command for moving to the next scene.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.SceneConfiguration
{
    public interface IAssistantSceneConfigurationStepViewModel :
        IInitialNavigation,
        IBuildingNavigationAware,
        INavigationAware
    {
        ICommand NextSceneCommand { get; set; }
    }
}
