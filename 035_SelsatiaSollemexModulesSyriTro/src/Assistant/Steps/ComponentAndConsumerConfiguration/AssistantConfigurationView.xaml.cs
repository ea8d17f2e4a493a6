/*
 * Sets the injected incarnator as DataContext before InitializeComponent, so bindings declared in
 * the markup resolve against it as soon as the view is built.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.Assistant;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentAndConsumerConfiguration
{
    /// <summary>
    /// Interaction logic for AssistantConfigurationView.xaml
    /// </summary>
    public partial class AssistantConfigurationView : UserControl
    {
        public AssistantConfigurationView(IAssistantViewModelIncarnator<IAssistantConfigurationStepViewModel> incarnator)
        {
            DataContext = incarnator;
            InitializeComponent();
        }
    }
}
