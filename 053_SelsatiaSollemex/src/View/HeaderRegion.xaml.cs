/*
 * Code-behind for the header region view. The view-model constructor runs InitializeComponent
 * through the parameterless one, then sets the view model as DataContext.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.ViewModel;

namespace Selsatia.Sollemex.View
{
    /// <summary>
    /// Interaction logic for HeaderRegion.xaml
    /// </summary>
    public partial class HeaderRegion : UserControl
    {
        public HeaderRegion()
        {
            InitializeComponent();
        }

        public HeaderRegion(IHeaderRegionViewModel headerRegionViewModel)
            : this()
        {
            DataContext = headerRegionViewModel;
        }
    }
}
