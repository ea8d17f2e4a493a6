/*
 * Code-behind for the alarm component navigation content: it takes an incarnator pairing the
 * navigation view model with the alarm component model and makes that incarnator the binding
 * source.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Universal.Interfaces.Core;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.View
{
    ///<summary>
    /// Navigation page inner content view
    ///</summary>
    public partial class AlarmComponentNavigationView : UserControl
    {
        public AlarmComponentNavigationView(IViewModelIncarnator<IAlarmComponentNavigationViewModel, IAlarmComponentModel> incarnator)
        {
            // The incarnator itself is the DataContext, and it is set before InitializeComponent
            // so the markup's bindings find it as soon as they load.
            this.DataContext = incarnator;
            InitializeComponent();
        }
    }
}
