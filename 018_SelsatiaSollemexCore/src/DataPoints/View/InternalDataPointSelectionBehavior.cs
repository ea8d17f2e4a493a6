/*
 * Inherits the base grid selection and focus handling unchanged.
 */
using Telerik.Windows.Controls.GridView;
namespace Selsatia.Sollemex.Core.DataPoints.View
{
    public class InternalDataPointSelectionBehavior : DataPointSelectionBehaviorBase
    {
        
    }
}
