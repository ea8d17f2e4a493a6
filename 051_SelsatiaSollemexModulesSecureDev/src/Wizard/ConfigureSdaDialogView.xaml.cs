/*
 * Window code-behind that sets the injected view model as data context before loading the XAML,
 * then focuses the connector id text box.
 */
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Wizard
{
    /// <summary>
    /// Interaktionslogik für ConfigureSdaDialogView.xaml
    /// </summary>
    public partial class ConfigureSdaDialogView : SelsatiaWindow
    {
        public ConfigureSdaDialogView(IConfigureSdaDialogViewModel dataContext)
        {
            DataContext = dataContext;
            InitializeComponent();
            TextBoxConnectorId.Focus();
        }
    }
}
