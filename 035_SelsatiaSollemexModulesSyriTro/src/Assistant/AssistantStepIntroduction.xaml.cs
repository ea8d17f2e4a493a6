/*
 * Code-behind for the step introduction window. The constructor only loads the window's XAML.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    using Selsatia.Sollemex.CustomControls;

    public partial class AssistantStepIntroduction : SelsatiaWindow
    {
        public AssistantStepIntroduction()
        {
            this.InitializeComponent();
        }
    }
}
