/*
 * Code-behind for the function navigation content: it binds the view to an incarnator pairing the
 * function navigation view model with the function model.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    ///<summary>
    /// Navigation page inner content view
    ///</summary>
    public partial class FunctionNavigationView : UserControl
    {
        public FunctionNavigationView(IViewModelIncarnator<IFunctionNavigationViewModel, IFunctionModel> incarnator)
        {
            // The incarnator, not a view model taken from it, is the DataContext, and it is set
            // before the markup loads so the bindings can find it.
            this.DataContext = incarnator;
            InitializeComponent();
        }
    }
}
