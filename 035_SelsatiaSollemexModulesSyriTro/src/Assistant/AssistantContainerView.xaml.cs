/*
 * Code-behind that assigns the injected container view model as DataContext and then loads the
 * markup through InitializeComponent.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    /// <summary>
    /// Interaction logic for AssistantContainerView.xaml.
    /// </summary>
    public partial class AssistantContainerView
    {
        public AssistantContainerView(IAssistantContainerViewModel viewModel)
        {
            DataContext = viewModel;
            InitializeComponent();
        }
    }
}
