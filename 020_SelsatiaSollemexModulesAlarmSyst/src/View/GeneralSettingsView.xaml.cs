/*
 * Builds the alarm module's general settings view: the injected factory wraps the general settings
 * view model incarnator in a decorator that needs assigned devices, given a filter for alarm
 * devices and the title and message of the no-device dialog, and that decorator becomes the data
 * context.
 */
using System;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation;
using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
using Selsatia.Sollemex.Resources;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
   public partial class GeneralSettingsView : UserControl
   {
      public GeneralSettingsView(Func<Predicate<IPhysicalDeviceModel>, NoDeviceAssignedDialogMetaData,
         MustHaveDevicesViewModelIncarnatorDecorator<IGeneralSettingsViewModel>> createMustHaveDecorator)
      {
         var noDeviceAssignedDialogMetaData = new NoDeviceAssignedDialogMetaData()
         {
            DialogTile = Sollemex.Resources.Resources.NoDevicesAddedDialogNoAlarmDeviceTitle,
            MessageText = Sollemex.Resources.Resources.NoDevicesAssignedDialogNoAlarmDeviceMessage
         };
         // Only devices whose SystemType equals Alarm satisfy the predicate and count as
         // assigned.
         IViewModelIncarnator<IGeneralSettingsViewModel> incarnator =
            createMustHaveDecorator(pm => pm.SystemType.Equals(SystemTypeEnum.Alarm), noDeviceAssignedDialogMetaData);
         // Assigned before InitializeComponent so the XAML elements created there inherit the
         // decorator as their data context.
         DataContext = incarnator;
         InitializeComponent();
      }
   }
}
