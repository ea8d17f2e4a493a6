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
    }
}
