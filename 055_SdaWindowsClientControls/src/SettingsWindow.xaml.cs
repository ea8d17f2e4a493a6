using Selsatia.Sollemex.CustomControls;
using System.Windows;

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
