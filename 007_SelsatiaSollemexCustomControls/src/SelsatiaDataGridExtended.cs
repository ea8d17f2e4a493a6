/*
 * Supplies a grid control that inherits all of Telerik's RadGridView behavior, adding nothing of
 * its own.
 */
namespace Selsatia.Sollemex.CustomControls
{
    using System.Windows;
    using System.Windows.Controls;
    using Selsatia.Sollemex.Universal;
    using Telerik.Windows.Controls;
    using Telerik.Windows.Controls.GridView;

    public class SelsatiaDataGridExtended : RadGridView
    {
        public SelsatiaDataGridExtended() : base() { }
    }
}
