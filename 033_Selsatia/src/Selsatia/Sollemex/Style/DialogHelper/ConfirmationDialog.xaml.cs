/*
 * Window shown for confirmation requests; its constructor only builds the content defined in the
 * markup.
 */
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Style.DialogHelper
{
    /// <summary>
    /// Interaction logic for ConfirmationDialog.xaml
    /// </summary>
    public partial class ConfirmationDialog : SelsatiaWindow
    {
        public ConfirmationDialog()
        {
            InitializeComponent();
        }
    }
}
