/*
 * Sidebar view model for a wireless keypad component, resolvable through its own interface; it
 * adds no members and gets all its behaviour from the base class, typed for plain component and
 * channel models.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Microsoft.Practices.Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    public class KeyPadWirelessComponentSidebarViewModel : AlarmComponentSidebarViewModelBase<IComponentModel, IChannelModel>, IKeyPadWirelessComponentSidebarViewModel
    {
        /// <summary>
        /// Every dependency is passed unchanged to the base constructor, in the same order.
        /// </summary>
        public KeyPadWirelessComponentSidebarViewModel(IComponentModel model, IChannelModel channelModel,
            IPropertyObserverFactory propertyObserverFactory, IComponentService componentService,
            IChannelService channelService, IZoneService zoneService, InteractionRequest<DialogConfirmation> dialogConfirmationInteractionRequest)
            : base(model, channelModel, propertyObserverFactory, componentService, channelService, zoneService, dialogConfirmationInteractionRequest)
        {
        }
    }
}
