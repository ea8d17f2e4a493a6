/*
 * Code-behind for the device-certificate check dialog window; its constructor only loads the XAML
 * layout.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.CustomControls;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    public partial class AssistantCheckDeviceCertificateDialog : SelsatiaWindow
    {
        public AssistantCheckDeviceCertificateDialog()
        {
            this.InitializeComponent();
        }
    }
}
