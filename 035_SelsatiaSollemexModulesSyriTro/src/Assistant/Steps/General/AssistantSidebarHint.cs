/*
 * Sidebar hint control whose data context is set to the view model incarnator before the XAML is
 * initialized.
 */
using Selsatia.Sollemex.Universal.Interfaces.Core;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps.General
{
    /// <summary>
    /// Interaktionslogik für AssistantSidebarHint.xaml
    /// </summary>
    public partial class AssistantSidebarHint : UserControl
    {
        public AssistantSidebarHint(IViewModelIncarnator<IAssistantSidebarHintViewModel> viewmodelIncarnator)
        {
            this.DataContext = viewmodelIncarnator;

            InitializeComponent();
        }
    }
}
