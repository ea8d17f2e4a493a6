// Plain view written for the build: no XAML of it came with this part. It shows the next-step navigation of an assistant step.
namespace Selsatia.Sollemex.Modules.KnxDevices.Assistant
{
    using System.Windows.Controls;

    /// <summary>
    /// Navigation to the next assistant step (the Assistant*Navigation regions).
    /// </summary>
    public class AssistantGenericNextStepNavigationView : UserControl
    {
        public AssistantGenericNextStepNavigationView(IAssistantGenericNextStepNavigationViewModel viewModel)
        {
            this.DataContext = viewModel;
        }
    }
}
