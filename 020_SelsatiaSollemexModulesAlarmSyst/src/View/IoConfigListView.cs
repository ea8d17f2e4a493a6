/*
 * Wraps the injected list incarnator in a must-have-devices decorator, built by a supplied factory
 * from three inputs: the incarnator, a device predicate and the texts for a no-device dialog. The
 * view binds to that decorator instead of the incarnator passed in.
 */
namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
  using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
  using Selsatia.Sollemex.Universal.Interfaces.Core;
  using System;
  using System.Windows.Controls;

  public partial class IoConfigListView : UserControl
  {
    public IoConfigListView(
        IViewModelIncarnator<IIoConfigListViewModel> viewModel,
        Func<IViewModelIncarnator<IIoConfigListViewModel>, Predicate<Selsatia.Sollemex.Core.Contracts.Device.IPhysicalDeviceModel>, Selsatia.Sollemex.Core.Contracts.Dialogs.NoDeviceAssignedDialogMetaData, Selsatia.Sollemex.Core.Contracts.ViewModelIncarnation.MustHaveDevicesViewModelIncarnatorDecorator<IIoConfigListViewModel>>createMustHaveDecorator)
    {
      // Title and message are taken from shared resource strings and passed to the decorator
      // factory with the predicate below.
      Selsatia.Sollemex.Core.Contracts.Dialogs.NoDeviceAssignedDialogMetaData noDevices = new Selsatia.Sollemex.Core.Contracts.Dialogs.NoDeviceAssignedDialogMetaData()
      {
        DialogTile = Selsatia.Sollemex.Resources.Resources.NoDevicesAddedDialogNoAlarmDeviceTitle,
        MessageText = Selsatia.Sollemex.Resources.Resources.NoDevicesAssignedDialogNoAlarmDeviceMessage
      };
      // Only devices whose SystemType equals Alarm match; the view binds to this decorator, not
      // the raw incarnator.
      var result = createMustHaveDecorator(viewModel, dm => dm.SystemType.Equals(Selsatia.Sollemex.Core.Contracts.SystemTypeEnum.Alarm), noDevices);

      // The data context is set before InitializeComponent, so bindings created while the XAML
      // loads already see the decorator.
      this.DataContext = result;
      this.InitializeComponent();
    }
  }
}
