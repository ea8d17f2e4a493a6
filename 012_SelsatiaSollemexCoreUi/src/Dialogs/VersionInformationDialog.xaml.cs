/*
 * Code-behind for the version information dialog that only loads its XAML.
 */
namespace Selsatia.Sollemex.Core.Ui.Dialogs
{
    public partial class VersionInformationDialog
    {
        public VersionInformationDialog()
        {
            InitializeComponent();
        }
    }
}
