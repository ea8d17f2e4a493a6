/*
 * Code-behind for the Smart Home app installation dialog window; it only loads the window's
 * XAML-defined content.
 */
namespace Selsatia.Sollemex.Core.Ui.SmartHomeApp
{
    using Selsatia.Sollemex.CustomControls;

    /// <summary>
    /// Interaktionslogik für SmartHomeAppInstallationDialog.xaml
    /// </summary>
    public partial class SmartHomeAppInstallationDialog : SelsatiaWindow
    {
        public SmartHomeAppInstallationDialog()
        {
            this.InitializeComponent();
        }
    }
}
