using System.Windows.Controls;
using Selsatia.Sollemex.Core.Interfaces.Commissioning;
using Selsatia.Sollemex.Core.Navigation;
using Selsatia.Sollemex.Core.Navigation.Wrapper;

namespace Selsatia.Sollemex.Modules.Commissioning.Views
{
    public partial class CommissioningContainerView : UserControl
    {
        public CommissioningContainerView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor so InitializeComponent runs before DataContext
        /// takes the incarnator's view model.
        /// </summary>
        public CommissioningContainerView(ContextFreeViewModelIncarnator<ICommissioningContainerViewModel> incarnartor)
            : this()
        {
            DataContext = incarnartor.ViewModel;
        }
    }
}
