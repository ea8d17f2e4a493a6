/*
 * Dialog that edits a new, all-false set of import options, disabling the main window while it is
 * shown and enabling it again when it closes.
 */
using System;
using System.Windows;
using Selsatia.Sollemex.Core.Essentials;
using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels.GaInformations;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    public partial class ImportGaOptionsDialog
    {
        public ImportGaOptionsDialog()
        {
            InitializeComponent();

            // The dialog takes the main window's icon.
            Icon = Application.Current.MainWindow.Icon;
            DataContext = new ImportKnxProjOptions();
        }

        public void ImportGaOptionsDialogOnContentRendered(object sender, EventArgs e)
        {
            // The main window is disabled only once the dialog content has rendered.
            Application.Current.MainWindow.IsEnabled = false;
        }

        /// <summary>
        /// Application.Current.MainWindow can be null, so the enable step is guarded.
        /// </summary>
        public void ImportGaOptionsDialogOnClosed(object sender, EventArgs e)
        {
            // Re-enable main window, necessary if closed by ESC-key
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.IsEnabled = true;
            }
        }
    }
}
