using SdaClientProtocolProxies;
using System.Windows;

namespace SdaWindowsClient.Controls
{
    /// <summary>
    /// Interaction logic for ConnectionLog.xaml
    /// </summary>
    public partial class ConnectionLog
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ConnectionLog()
        {
            // Builds the window from ConnectionLog.xaml; run before touching any element.
            InitializeComponent();
        }
    }
}
