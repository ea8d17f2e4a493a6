/*
 * View model for the assistant's component and consumer library. All behaviour comes from
 * DeviceLibraryBaseViewModel. Its ghost and create-device commands are exposed through explicit
 * IDeviceLibraryBaseViewModel members.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer {
    using Sollemex.Core.Contracts;
    using Sollemex.Core.Contracts.Buildings;
    using Sollemex.Universal.Infrastructure;
    using RelayCommand = Sollemex.Universal.RelayCommand;

    internal class AssistantComponentAndConsumerLibraryViewModel : DeviceLibraryBaseViewModel, IAssistantComponentAndConsumerLibraryViewModel {
        public AssistantComponentAndConsumerLibraryViewModel(ISelectedTreeItemViewModelCollectionProvider selectedItemProvider,
                                                             IBuildingZoomViewModel zoomViewModel,
                                                             IAsyncResultNotifier notifier,
                                                             IActionMessage actionMessage) : base(selectedItemProvider, zoomViewModel, notifier, actionMessage) {
        }

        /// <summary>
        /// Each explicit member forwards to the base class property, so callers using the interface
        /// get the same command instances as callers using the base type.
        /// </summary>
        RelayCommand IDeviceLibraryBaseViewModel.AddGhostCommand => base.AddGhostCommand;

        RelayCommand IDeviceLibraryBaseViewModel.RemoveGhostCommand => base.RemoveGhostCommand;

        RelayCommand IDeviceLibraryBaseViewModel.CreateDeviceWithEnterOrDoubleClickCommand => base.CreateDeviceWithEnterOrDoubleClickCommand;
    }

}
