/*
 * Loads the project creation result window's XAML and gives it the main window's icon.
 */
using System.Windows;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Core.Ui.Project.Import
{
    /// <summary>
    /// Interaction logic for ProjectCreationResultDialog.xaml
    /// </summary>
    public partial class ProjectCreationResultDialog : SelsatiaWindow
    {
        /// <summary>
        /// ProjectCreationResultDialog
        /// </summary>
        public ProjectCreationResultDialog()
        {
            // Set before InitializeComponent, so any Icon set in the XAML overrides it.
            Icon = Application.Current.MainWindow?.Icon;
            InitializeComponent();
        }
    }
}
