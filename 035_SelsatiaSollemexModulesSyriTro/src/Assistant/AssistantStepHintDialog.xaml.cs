using System.Windows;
using Selsatia.Sollemex.CustomControls;
using Selsatia.Sollemex.Resources;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    /// <summary>
    /// Interaction logic for AssistantStepHintDialog.xaml
    /// </summary>
    public partial class AssistantStepHintDialog : SelsatiaWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AssistantStepHintDialog" /> class.
        /// </summary>
        public AssistantStepHintDialog()
        {
            // The window is built entirely from its XAML: warning and error header, sections for
            // consumers without matching actuators, actuators without matching consumers and
            // missing sensors, and a Continue button.
            this.InitializeComponent();
        }
    }
}
