/*
 * Code-behind for the functional channel container view. It wraps the view model incarnator in a
 * must-have-devices decorator that only accepts devices with single- or multiple-function actuator
 * sub-devices. If no device qualifies, the decorator is handed default "no devices assigned"
 * dialog texts. The decorator becomes the DataContext. A click handler forwards enable toggling to
 * the function timer view model behind the clicked element.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views
{
    public partial class FunctionalChannelContainerView : UserControl
    {
        public FunctionalChannelContainerView(Func<IViewModelIncarnator<FunctionalChannelsContainerViewModel>, 
            Predicate<IPhysicalDeviceModel>, NoDeviceAssignedDialogMetaData, MustHaveDevicesViewModelIncarnatorDecorator<FunctionalChannelsContainerViewModel>> createMustHaveDecorator, 
            FunctionalChannelViewModelIncarnator<FunctionalChannelsContainerViewModel> functionalChannelViewModelIncarnator, IDevicesCollectionProvider allDevicesCollectionProvider)
        {
            var dialogMetaData = new NoDeviceAssignedDialogMetaData()
            {
                DialogTile = global::Selsatia.Sollemex.Resources.Resources.NoDevicesAssignedDialogDefaultTitle,
                MessageText = global::Selsatia.Sollemex.Resources.Resources.NoDevicesAssignedDialogDefaultMessage,
            };

            // The predicate is true when at least one sub-device of the device lists
            // SingleFunctionActuator or MultipleFunctionActuator among its application types.
            var decorator = createMustHaveDecorator.Invoke(functionalChannelViewModelIncarnator, (dm) => allDevicesCollectionProvider.GetSubDevices<ISubDeviceModel>(dm).ToList()
                .Any(sd => sd.ApplicationTypes.Any(at => at == ApplicationType.SingleFunctionActuator || at == ApplicationType.MultipleFunctionActuator)), dialogMetaData);

            // The DataContext is set before InitializeComponent, so the XAML bindings resolve
            // against the decorator from the start.
            DataContext = decorator;
            InitializeComponent();
        }

        /// <summary>
        /// Does nothing if the sender is not a FrameworkElement or its DataContext is not an
        /// IFunctionTimerViewModel.
        /// </summary>
        private void FunctionTimerEnabledClick(object sender, RoutedEventArgs e)
        {
            ((sender as FrameworkElement)?.DataContext as IFunctionTimerViewModel)?.ToggleEnabled();
        }
    }
}
