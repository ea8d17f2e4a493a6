namespace Selsatia.Sollemex.Core.Ui.Common
{
    using Selsatia.Sollemex.Core.Ui.Interfaces.Common;

    /// <summary>
    /// The settings dialog.
    /// </summary>
    public partial class Settings
    {
        public Settings(ISettingsViewModel viewModel)
        {
            this.DataContext = viewModel;
            this.InitializeComponent();
        }
    }
}
