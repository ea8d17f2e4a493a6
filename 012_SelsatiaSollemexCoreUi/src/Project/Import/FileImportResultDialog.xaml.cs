/*
 * Loads the import result window's XAML and gives it the main window's icon.
 */
using System.Windows;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core.Ui.Project.Import
{
    /// <summary>
    /// Interaction logic for FileImportResultDialog.xaml
    /// </summary>
    public partial class FileImportResultDialog : SelsatiaWindow
    {
        /// <summary>
        /// FileImportResultDialog
        /// </summary>
        public FileImportResultDialog()
        {
            InitializeComponent();
            // Set after InitializeComponent, so it replaces any icon from the XAML; it is null
            // when there is no main window.
            Icon = Application.Current.MainWindow?.Icon;
        }
    }
}
