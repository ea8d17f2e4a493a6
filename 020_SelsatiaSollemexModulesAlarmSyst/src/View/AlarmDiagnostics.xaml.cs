/*
 * Builds the alarm diagnostics view by stacking three view-model guards: the first needs at least
 * one alarm device, the second needs that device to be paired, and the third needs it to be
 * online. Each guard gets its own dialog texts for when its condition fails. The outermost guard
 * becomes the DataContext, and the installer-test button reaches the diagnostics view model
 * through it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    /// <summary>
    /// Interaction logic for AlarmDiagnostics.xaml
    /// </summary>
    public partial class AlarmDiagnostics : UserControl
    {
        /// <summary>
        /// Each factory wraps the result of the one before it, so they must run in this order:
        /// devices first, then paired, then online.
        /// </summary>
        public AlarmDiagnostics(
            Func<Predicate<IPhysicalDeviceModel>, NoDeviceAssignedDialogMetaData,
                IMustHaveDevicesViewModelIncarnatorDecorator<IAlarmDiagnosticsViewModel>> viewModelIncarnator,
            Func<IMustHaveDevicesViewModelIncarnatorDecorator<IAlarmDiagnosticsViewModel>,
                NoDeviceAssignedDialogMetaData, IMustHavePairedDeviceViewModelIncarnatorDecorator
                <IAlarmDiagnosticsViewModel>> createMustBePaired,
            Func<IMustHavePairedDeviceViewModelIncarnatorDecorator<IAlarmDiagnosticsViewModel>,
                NoDeviceAssignedDialogMetaData, IMustHaveOnlineDeviceViewModelIncarnatorDecorator
                <IAlarmDiagnosticsViewModel>> createMustBeOnline)
        {
            InitializeComponent();
            
            // Unlike the paired and online dialogs below, this one leaves ShowBuildingViewButton
            // at its default value.
            var noAlarmDevicesMessageMetaData = new NoDeviceAssignedDialogMetaData
            {
                DialogTile = Sollemex.Resources.Resources.NoDevicesAddedDialogNoAlarmDeviceTitle,
                MessageText = Sollemex.Resources.Resources.NoDevicesAssignedDialogNoAlarmDeviceMessage,
            };

            var noAlarmDevicePairedMessageMetaData = new NoDeviceAssignedDialogMetaData
            {
                DialogTile = Sollemex.Resources.Resources.NoDeviceAssignedDialogNoAlarmDeviceTitle,
                MessageText = Sollemex.Resources.Resources.NoDevicesAssignedDialogNoAlarmDevicePairedMessage,
                ShowBuildingViewButton = false,
            };

            var noAlarmDeviceOnlineMessageMetaData = new NoDeviceAssignedDialogMetaData
            {
                DialogTile = Sollemex.Resources.Resources.NoAlarmDeviceOnlineDialogTitle,
                MessageText = Sollemex.Resources.Resources.NoDevicesAssignedDialogNoAlarmDevicePairedMessage,
                ShowBuildingViewButton = false,
            };

            // The `?.` turns a null device model into a null SystemType, and Alarm.Equals(null) is
            // false, so only models whose SystemType is Alarm pass the filter.
            var mustHaveDevicesDecorator = viewModelIncarnator((dm) =>
                SystemTypeEnum.Alarm.Equals(dm?.SystemType), noAlarmDevicesMessageMetaData);
            var mustHavePairedDeviceDecorator =
                createMustBePaired(mustHaveDevicesDecorator, noAlarmDevicePairedMessageMetaData);
            // StartStopInstallerTestClick casts DataContext back to exactly this online-decorator
            // type, so the two must change together.
            DataContext =
                createMustBeOnline(mustHavePairedDeviceDecorator, noAlarmDeviceOnlineMessageMetaData);
        }

        /// <summary>
        /// The hard cast depends on DataContext still being the decorator set in the constructor.
        /// When that decorator has no view model yet, `?.` skips the call.
        /// </summary>
        private void StartStopInstallerTestClick(object sender, RoutedEventArgs e)
        {
            ((IMustHaveOnlineDeviceViewModelIncarnatorDecorator<IAlarmDiagnosticsViewModel>)DataContext).ViewModel?.ExecuteStartStopInstallerTest();
        }
    }
}
