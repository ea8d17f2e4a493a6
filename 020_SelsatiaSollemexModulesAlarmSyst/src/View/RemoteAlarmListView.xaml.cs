/*
 * Builds the data context for the remote alarm list by stacking view model incarnator decorators,
 * then loads the XAML. The must-have-devices decorator is created first, with an alarm-only device
 * filter and the no-device dialog text. The select-item decorator wraps it, and the focus
 * decorator wraps that, so the last one created is the outermost and becomes the DataContext. When
 * the control loads, keyboard focus moves to the rule list box.
 */
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using System.Windows;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public partial class RemoteAlarmListView
    {
        public RemoteAlarmListView(
            System.Func<System.Predicate<IPhysicalDeviceModel>, NoDeviceAssignedDialogMetaData,
                MustHaveDevicesViewModelIncarnatorDecorator<IRemoteAlarmListViewModel>> createMustHaveDecorator,
            System.Func<IViewModelIncarnator<IRemoteAlarmListViewModel>,
                    SelectItemViewModelIncarnatorDecorator<IRemoteAlarmListViewModel>>
                createSelectItemDecorator,
            System.Func<IViewModelIncarnator<IRemoteAlarmListViewModel>,
                    FocusElementIncarnatorDecorator<IRemoteAlarmListViewModel>>
                createScrollIntoViewDecorator)
        {
            // Title and message come from the shared resource strings and are passed to the
            // must-have decorator together with the device filter.
            var noDeviceAssignedDialogMetaData = new NoDeviceAssignedDialogMetaData
            {
                DialogTile = Selsatia.Sollemex.Resources.Resources.NoDevicesAddedDialogNoAlarmDeviceTitle,
                MessageText = Selsatia.Sollemex.Resources.Resources.NoDevicesAssignedDialogNoAlarmDeviceMessage
            };
            // Only devices whose system type is Alarm count, and the dialog metadata goes with
            // that filter.
            IViewModelIncarnator<IRemoteAlarmListViewModel> abstractViewModelIncarnatorDecoratorConfiguration = createMustHaveDecorator.Invoke(
                delegate (IPhysicalDeviceModel dm)
                {
                    return dm.SystemType.Equals(SystemTypeEnum.Alarm);
                }, noDeviceAssignedDialogMetaData);
            // Each step reassigns the same variable, so every decorator receives the chain built
            // so far as its inner incarnator.
            abstractViewModelIncarnatorDecoratorConfiguration = createSelectItemDecorator.Invoke(abstractViewModelIncarnatorDecoratorConfiguration);
            abstractViewModelIncarnatorDecoratorConfiguration = createScrollIntoViewDecorator.Invoke(abstractViewModelIncarnatorDecoratorConfiguration);
            // The data context is set before InitializeComponent, so it is already in place when
            // the XAML is loaded.
            DataContext = abstractViewModelIncarnatorDecoratorConfiguration;
            InitializeComponent();
        }

        private void UserControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            RuleListBox.Focus();
        }
    }
}
