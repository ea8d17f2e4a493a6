using System.Windows.Controls;

namespace SdaWindowsClient.Controls
{
    /// <summary>
    /// Interaction logic for SelsatiaExpertSettings.xaml
    /// </summary>
    public partial class SelsatiaExpertSettings : UserControl
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public SelsatiaExpertSettings()
        {
            // Loads SelsatiaExpertSettings.xaml; child elements exist only after this call.
            InitializeComponent();
        }
    }
}
