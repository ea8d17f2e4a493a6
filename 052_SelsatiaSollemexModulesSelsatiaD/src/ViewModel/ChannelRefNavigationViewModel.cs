/*
 * Navigation view model for a channel reference. It adds no members, narrowing the model to
 * IChannelRefModel and handing its dependencies in unchanged order to
 * FinalNavigationStepViewModelBase.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class ChannelRefNavigationViewModel : FinalNavigationStepViewModelBase, IChannelRefNavigationViewModel
    {
        public ChannelRefNavigationViewModel(IChannelRefModel serviceObject, IVisualizationIconResolver visualizationIconResolver, INavigationRequestPerformer navigationRequestPerformer, INavigationService navigationService, IDeviceIconReceiver deviceIconReceiver) : base(serviceObject, visualizationIconResolver, navigationRequestPerformer, navigationService, deviceIconReceiver)
        {
        }
    }
}
