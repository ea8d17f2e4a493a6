/*
 * Sidebar view for an internal data point, displaying the view model passed to its constructor.
 */
using System.CodeDom.Compiler;
using Selsatia.Sollemex.Core.Ui.Interfaces.DataPoints;
using System.Windows;
using System.Windows.Controls;
using Selsatia.Sollemex.Core.Contracts.DataPoints;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    public partial class InternalDataPointSidebarView : UserControl
    {
        public InternalDataPointSidebarView(IInternalDataPointSidebarViewModel sidebarViewModel)
        {
            // DataContext is set before InitializeComponent, so the XAML's elements get the view
            // model as they are created.
            DataContext = sidebarViewModel;
            InitializeComponent();
        }
    }
}
