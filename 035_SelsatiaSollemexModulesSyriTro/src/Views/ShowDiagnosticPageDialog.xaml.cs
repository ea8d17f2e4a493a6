using System.Windows.Controls;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Modules.SyriTro.Views
{
    /// <summary>
    /// Dialog to show Diagnostic Page.
    /// </summary>
    public partial class ShowDiagnosticPageDialog : SelsatiaWindow
    {
        /// <summary>
        /// Window layout comes entirely from the XAML; no data context is set here.
        /// </summary>
        public ShowDiagnosticPageDialog()
        {
            this.InitializeComponent();
        }
    }
}
