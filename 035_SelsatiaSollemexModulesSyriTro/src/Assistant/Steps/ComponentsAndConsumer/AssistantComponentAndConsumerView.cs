/*
 * Hosts the components-and-consumer assistant view. Its data context is the incarnator for the
 * nested view model rather than the view model itself. That nested view model only names the
 * building zoom region used by this step.
 */
using Selsatia.Sollemex.Core.Contracts.Assistant;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.ComponentsAndConsumer
{
    /// <summary>
    /// Интерактивная логика для AssistantComponentAndConsumerView.xaml
    /// </summary>
    public partial class AssistantComponentAndConsumerView : UserControl
    {
        public AssistantComponentAndConsumerView(IAssistantViewModelIncarnator<AssistantComponentAndConsumerViewModel> incarnator)
        {
            this.DataContext = incarnator;
            InitializeComponent();
        }

        public class AssistantComponentAndConsumerViewModel : IBuildingNavigationAware
        {
            public string BuildingZoomViewRegionName
            {
                get
                {
                    return "AssistantComponentsAndConsumerDetails";
                }
            }
        }
    }
}
