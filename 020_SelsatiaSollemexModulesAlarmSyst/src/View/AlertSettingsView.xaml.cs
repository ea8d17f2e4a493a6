/*
 * Builds an alarm settings view whose data context comes from an injected factory, given a filter
 * for alarm devices and the dialog text to use when none is assigned.
 */
using System;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public partial class AlertSettingsView : UserControl
    {
        public AlertSettingsView(Func<Predicate<IPhysicalDeviceModel>, NoDeviceAssignedDialogMetaData, AlertSettingsViewModelIncarnator> createMustHaveDecorator)
        {
            InitializeComponent();
            var metaData = 
                    new NoDeviceAssignedDialogMetaData
                    {
                        DialogTile = Selsatia.Sollemex.Resources.Resources.NoDevicesAddedDialogNoAlarmDeviceTitle,
                        MessageText = Selsatia.Sollemex.Resources.Resources.NoDevicesAssignedDialogNoAlarmDeviceMessage
                    };
            // The predicate accepts a device only when its SystemType equals Alarm, so other
            // system types fall under the no-device dialog case.
            var viewModelIncarnator =
                createMustHaveDecorator.Invoke(dm => dm.SystemType.Equals(SystemTypeEnum.Alarm),
                    metaData);
            // Bindings declared by InitializeComponent resolve against this factory result.
            DataContext = viewModelIncarnator;
        }
    }
}
