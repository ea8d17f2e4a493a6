/*
 * Code-behind that takes its view model by constructor and sets it as DataContext before
 * InitializeComponent loads the bound markup.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    /// <summary>
    /// Interaction logic for AssistantBottomControl.xaml.
    /// </summary>
    public partial class AssistantBottomControl
    {
        public AssistantBottomControl(IAssistantBottomControlViewModel viewModel)
        {
            DataContext = viewModel;

            InitializeComponent();
        }
    }
}
