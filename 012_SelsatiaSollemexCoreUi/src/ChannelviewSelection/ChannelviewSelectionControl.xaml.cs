/*
 * A user control whose DataContext is the injected view model; disposing the control disposes that
 * view model.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.ChannelviewSelection
{
	public partial class ChannelviewSelectionControl : UserControl, IChannelviewSelectionControl
	{
		public ChannelviewSelectionControl(IChannelviewSelectionControlViewModel channelviewSelectionControlViewModel)
		{
			InitializeComponent();

			this.DataContext = channelviewSelectionControlViewModel;
		}

		public void Dispose()
		{
			((IChannelviewSelectionControlViewModel)DataContext).Dispose();
		}
	}
}
