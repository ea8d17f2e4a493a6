/*
 * Navigation view model for an alarm component. All of its behaviour comes from
 * FinalNavigationStepViewModelBase; this class only fixes the model type and adds the
 * IAlarmComponentNavigationViewModel interface.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Icons;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.ViewModel
{
    public class AlarmComponentNavigationViewModel : FinalNavigationStepViewModelBase, IAlarmComponentNavigationViewModel
    {
        /// <summary>
        /// This constructor takes the request performer before the icon resolver, but hands both to
        /// the base in the base's order: model, resolver, performer, navigation service, icon
        /// receiver.
        /// </summary>
        public AlarmComponentNavigationViewModel(IAlarmComponentModel alarmComponentModel, INavigationRequestPerformer navigationRequestPerformer, IVisualizationIconResolver visualizationIconResolver, INavigationService navigationService, IDeviceIconReceiver deviceIconReceiver) : base(alarmComponentModel, visualizationIconResolver, navigationRequestPerformer, navigationService, deviceIconReceiver)
        {
        }
    }
}
