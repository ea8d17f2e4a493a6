/*
 * Window code-behind that loads its markup, optionally using a supplied view model as the data
 * context.
 */
using System.Windows;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core.Ui.Firmware;

public partial class FirmwareAvailableUpdatesWindow : SelsatiaWindow
{
	public FirmwareAvailableUpdatesWindow()
	{
		InitializeComponent();
	}

	public FirmwareAvailableUpdatesWindow(FirmwareAvailableUpdatesWindowViewModel firmwareAvailableUpdatesWindowViewModel)
	{
		// Assigned before the markup loads, so bindings start with it.
		base.DataContext = firmwareAvailableUpdatesWindowViewModel;
		InitializeComponent();
	}
}
