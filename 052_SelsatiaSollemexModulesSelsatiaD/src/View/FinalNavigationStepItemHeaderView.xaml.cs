/*
 * Code-behind for a header view whose bindings resolve against the view-model incarnator passed
 * into its constructor.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View {
    /// <summary>
    /// Interaction logic for FinalNavigationStepItemHeaderView.xaml
    /// </summary>
    public partial class FinalNavigationStepItemHeaderView : UserControl {
        public FinalNavigationStepItemHeaderView(IViewModelIncarnator<IFinalNavigationStepViewModelBase, IServiceObject> incarnator) {
            // Set before InitializeComponent so the bindings declared in XAML find this
            // DataContext when the view is built.
            DataContext = incarnator;
            InitializeComponent();
        }
    }
}
