/*
 * Navigation view model for a channel. It only narrows the model type to IChannelModel and passes
 * every dependency, in unchanged order, to FinalNavigationStepViewModelBase, which supplies all
 * behaviour.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class ChannelNavigationViewModel : FinalNavigationStepViewModelBase, IChannelNavigationViewModel
    {
        public ChannelNavigationViewModel(IChannelModel serviceObject, IVisualizationIconResolver visualizationIconResolver, INavigationRequestPerformer navigationRequestPerformer, INavigationService navigationService, IDeviceIconReceiver deviceIconReceiver) : base(serviceObject, visualizationIconResolver, navigationRequestPerformer, navigationService, deviceIconReceiver)
        {
        }
    }
}
