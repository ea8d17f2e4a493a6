using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Extensions;
using Prism.Events;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    /// <summary>
    /// Hosts the assistant region; setting up happens on navigation to it and teardown on
    /// navigation away or on project close.
    /// </summary>
    public interface IAssistantContainerViewModel
    {
        bool KeepAlive { get; }
        void OnNavigatedTo(NavigationContext navigationContext);
        bool IsNavigationTarget(NavigationContext navigationContext);
        void OnNavigatedFrom(NavigationContext navigationContext);
        void ResetAssistant();
    }
}
