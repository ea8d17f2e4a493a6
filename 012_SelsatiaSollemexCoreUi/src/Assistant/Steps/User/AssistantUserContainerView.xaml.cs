/*
 * Code-behind for a WPF user control that sets the injected container incarnator as its data
 * context before InitializeComponent, so bindings already see it when the XAML content loads.
 */
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.Assistant.Steps.User
{
    public partial class AssistantUserContainerView : UserControl
    {
        public AssistantUserContainerView(AssistantUserContainerViewIncarnator incarnator)
        {
            this.DataContext = incarnator;

            this.InitializeComponent();
        }
    }
}
