using System;
using System.Windows;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Microsoft.Practices.ServiceLocation;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    /// <summary>
    /// Interaction logic for DataPointCreationWarning.xaml
    /// </summary>
    public partial class DataPointCreationWarning 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DataPointCreationWarning"/> class.
        /// </summary>
        /// <param name="unimportedAddressInformations">The group addresses that were not imported.</param>
        public DataPointCreationWarning(System.Collections.Generic.IEnumerable<IGroupAddressInfo> unimportedAddressInformations)
        {
            this.InitializeComponent();

            // Application.Current.MainWindow must already exist when this window is built, because
            // its icon is taken from it.
            this.Icon = Application.Current.MainWindow.Icon;

            this.textBlockInformation.Text = Properties.Resources.DataPointCreationWarningNoType;

            // The converter is resolved through the service locator, so a registration must exist
            // before this window is built.
            var service = ServiceLocator.Current.GetInstance<IGroupAddressStyleConverter>();
            foreach (var i in unimportedAddressInformations)
            {
                // Each unimported address is added on its own line as "styled address - name". An
                // empty sequence leaves only the intro text.
                this.textBlockInformation.Text += string.Format("{0}{1} - {2}"
                    , Environment.NewLine
                    , service.GetStyledGroupAddress(i.Value)
                    , i.Name);
            }
        }

        /// <summary>
        /// Disables the main window when the content of the warning is rendered.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public void DataPointCreationWarningOnContentRendered(object sender,EventArgs e)
        {
            // The main window stays disabled until Closed re-enables it, so this dialog must
            // always be closed to restore input.
            Application.Current.MainWindow.IsEnabled = false;
        }

        /// <summary>
        /// Activates and enables the main window when the warning is closed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
        public void DataPointCreationWarningOnClosed(object sender, EventArgs e)
        {
            // Checked for null because the application may already be shutting down when this
            // dialog closes.
            if (Application.Current.MainWindow != null)
            {
                Application.Current.MainWindow.Activate();
                Application.Current.MainWindow.IsEnabled = true;
            }
        }
    }
}
