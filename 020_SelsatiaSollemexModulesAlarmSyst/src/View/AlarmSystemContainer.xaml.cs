/*
 * Code-behind for a container view whose data context is the injected TagIncarnator.
 */
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public partial class AlarmSystemContainer
    {
        public AlarmSystemContainer(TagIncarnator incarnator)
        {
            // The context is set before InitializeComponent so bindings created while the markup
            // loads already resolve against the incarnator.
            DataContext = incarnator;
            InitializeComponent();
        }
    }
}
