/*
 * Tab view that takes its view model through the constructor and sets it as DataContext before the
 * XAML loads; ViewSortHint orders it in Prism regions.
 */
using Selsatia.Sollemex.Modules.Visualization.ViewModels;
using Prism.Regions;

namespace Selsatia.Sollemex.Modules.Visualization.Views
{
    [ViewSortHint("300")]
    public partial class FunctionsLibraryTab
    {
        public FunctionsLibraryTab(IFunctionsLibraryTabViewModel context)
        {
            DataContext = context;
            InitializeComponent();
        }
    }
}
