/*
 * Code-behind that sets the injected breadcrumb view model as DataContext before
 * InitializeComponent, so markup bindings resolve against it on load.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant
{
    /// <summary>
    /// Interaction logic for AssistantBreadCrumbView.xaml.
    /// </summary>
    public partial class AssistantBreadCrumbView
    {
        public AssistantBreadCrumbView(IAssistantBreadCrumbViewModel viewModel)
        {
            DataContext = viewModel;

            InitializeComponent();
        }
    }
}
