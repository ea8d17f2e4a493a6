namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    /// <summary>
    /// Interaction logic for OldProjectsDialog.xaml
    /// </summary>
    public partial class OldProjectsDialog
    {
        /// <summary>
        /// Code-behind for the legacy projects dialog; it only loads the XAML.
        /// </summary>
        public OldProjectsDialog()
        {
            InitializeComponent();
        }
    }
}
