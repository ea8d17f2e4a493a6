/*
 * Code-behind for an expander view that only loads its XAML-defined content when constructed.
 */
namespace Sollemex.LogicModule.Editor.Views
{
    using Selsatia.Sollemex.CustomControls;
    using Sollemex.LogicModule.Editor.ViewModels;

    public partial class BreakpointView : SelsatiaExpander
    {
        public BreakpointView()
        {
            this.InitializeComponent();
        }
    }
}
