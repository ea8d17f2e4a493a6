/*
 * Navigation view model contract with change notification. It exposes an entity name and a
 * settable side bar region container name, and accepts the current service object model.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces
{
    using System.ComponentModel;

    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Interfaces.ViewModels;

    public interface IComponentNavigationViewModel : IViewModel, INotifyPropertyChanged
    {
        string SideBarRegionContainerName { get; set; }

        string EntityName { get; }

        void SetCurrentModel(IServiceObject model);
    }
}
