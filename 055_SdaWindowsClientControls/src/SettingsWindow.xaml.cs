using Selsatia.Sollemex.CustomControls;
using NLibSdaClient;
using System.Windows;
using SdaWindowsClient.Controls.SettingsDialog;

namespace SdaWindowsClient.Controls
{
    /// <summary>
    /// Interaction logic for SettingsWindow.xaml
    /// </summary>
    public partial class SettingsWindow
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public SettingsWindow()
        {
            // Loads the XAML, so BorderContent and the header label stay null until this returns.
            InitializeComponent();
        }
    }
}
