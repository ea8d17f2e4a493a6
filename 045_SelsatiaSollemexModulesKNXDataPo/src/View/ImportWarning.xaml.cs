/*
 * Warning window reporting how many names an import left unchanged. The main window is disabled
 * once this window has rendered and re-enabled when it closes.
 */
using System;
using System.Windows;
using Selsatia.Sollemex.Modules.KNXDataPoint.Properties;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    public partial class ImportWarning
    {
        public ImportWarning(int amountOfNamesThatDidNotChange)
        {
            InitializeComponent();
            this.Icon = Application.Current.MainWindow.Icon;

            // The count fills the placeholder of the localized resource format string.
            this.textBlockInformation.Text = string.Format(Properties.Resources.ImportNamesDidNotChange, amountOfNamesThatDidNotChange);
        }

        public void ImportWarningOnContentRendered(object sender, EventArgs e)
        {            
            Application.Current.MainWindow.IsEnabled = false;            
        }

        public void ImportWarningOnClosed(object sender, EventArgs e)
        {
            // This guards against the application having no main window at the moment the warning
            // closes.
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.IsEnabled = true;
            }
        }
    }
}
