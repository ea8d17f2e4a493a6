/*
 * WPF user control that loads its XAML layout and can optionally take a view model as its data
 * context.
 */
using System.Windows.Controls;
using Sollemex.LegacyModule.ChangeLog.ViewModel;

namespace Sollemex.LegacyModule.ChangeLog.View
{
    public partial class LastProjectChanged : UserControl
    {
        public LastProjectChanged()
        {
            InitializeComponent();
        }

        public LastProjectChanged(ILastChangedProjectViewModel dataContext)
            : this()
        {
            // Runs after the chained constructor has already loaded the XAML.
            DataContext = dataContext;
        }
    }
}
