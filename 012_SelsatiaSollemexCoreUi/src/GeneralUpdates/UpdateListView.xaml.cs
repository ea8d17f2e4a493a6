/*
 * User control listing released updates, bound to a view model the caller supplies.
 */
using Selsatia.Sollemex.Core.Ui.Releases;
using System.Windows.Controls;

namespace Selsatia.Sollemex.Core.Ui.GeneralUpdates
{
    /// <summary>
    /// Interaktionslogik für UpdateListView.xaml
    /// </summary>
    public partial class UpdateListView : UserControl
    {
        public UpdateListView(IReleasedUpdatesViewModel dataContext)
        {
            // Set before the XAML loads so that bindings find the view model at once.
            DataContext = dataContext;
            InitializeComponent();
        }
    }
}
