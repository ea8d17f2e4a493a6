using System.Windows.Controls;
using System.Windows.Input;

namespace SdaWindowsClient.Controls
{
    /// <summary>
    /// Interaction logic for ControlCenter.xaml
    /// </summary>
    public partial class ControlCenter
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ControlCenter()
        {
            // Creates the seven toggle buttons named in the XAML; each is null until this returns.
            InitializeComponent();
        }

        private void SettingsClicked(object sender, MouseButtonEventArgs e)
        {
            
        }

        /// <summary>
        /// Show hint about the firmware update website
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Hint text comes from the protocol proxies' resources, the title from this client's.
            System.Windows.MessageBox.Show(SdaClientProtocolProxies.Properties.Resources.HintFwuUpdateWebPage, SdaWindowsClient.Properties.Resources.ClientMainTitle);
        }
    }
}
