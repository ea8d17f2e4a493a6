// Plainest form of the next-step navigation of an assistant step (its markup is not in the sources).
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
