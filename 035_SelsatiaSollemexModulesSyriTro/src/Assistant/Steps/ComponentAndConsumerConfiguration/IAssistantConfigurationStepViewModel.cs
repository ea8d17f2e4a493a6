/*
 * View model contract for the configuration step that combines initial, building and Prism
 * navigation awareness with a settable next-component command and default flag.
 */
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    public interface IAssistantConfigurationStepViewModel :
        IInitialNavigation,
        IBuildingNavigationAware,
        INavigationAware
    {
        ICommand NextComponentCommand { get; set; }
        bool NextComponentIsDefault { get; set; }
    }
}
