/*
 * Loads the XAML view and binds it to the supplied settings view model.
 */
using Sollemex.LegacyModule.Common.ViewModel;

namespace Sollemex.LegacyModule.Common.View
{
	public partial class Settings
	{
		public Settings(ISettingsViewModel viewModel)
		{
			InitializeComponent();
			DataContext = viewModel;
		}
	}
}
