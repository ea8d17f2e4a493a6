/*
 * Shows a bootstrapper error's message text, or an empty string when the error arguments are null.
 */
using System.Windows.Controls;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace Selsatia.Sollemex.WPFSetup.Views
{
    public partial class ErrorView : UserControl
    {
        public ErrorView(ErrorEventArgs args)
        {
            InitializeComponent();
            ErrorMessage.Text = args != null ? args.ErrorMessage : string.Empty;
        }
    }
}
