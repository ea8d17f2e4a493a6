/*
 * Code-behind for the commissioning container view, which takes its view model from an injected
 * incarnator and binds it as DataContext.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Navigation;

namespace Selsatia.Sollemex.Modules.Commissioning.Views
{
    public partial class CommissioningContainerView : UserControl
    {
        public CommissioningContainerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chaining to this() runs InitializeComponent before the DataContext is set.
        /// </summary>
        public CommissioningContainerView(ContextFreeViewModelIncarnator<ICommissioningContainerViewModel> incarnartor)
            : this()
        {
            DataContext = incarnartor.ViewModel;
        }
    }
}
