/*
 * Code-behind for a sidebar fragment view. The injected constructor binds the view to an
 * incarnator and registers it with a control resetter, while the parameterless constructor only
 * loads the markup.
 */
using System.Windows.Controls;
using Selsatia.Sollemex.Interactivity;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.View
{
    public partial class AlarmSystemDeviceSidebarFragmentView
    {
        public AlarmSystemDeviceSidebarFragmentView(IAlarmSystemDeviceSidebarFragmentViewModelIncarnator incarnator, IControlResetter controlresetter)
        {
            DataContext = incarnator;
            InitializeComponent();

            // Registration comes after InitializeComponent, so the resetter receives the fully
            // built control.
            controlresetter.AddUnreachableControl(this);
        }

        /// <summary>
        /// No DataContext is set here, so bindings depend on whatever context the view inherits
        /// from its parent.
        /// </summary>
        public AlarmSystemDeviceSidebarFragmentView()
        {
            InitializeComponent();
        }
    }
}
