/*
 * Internal variant of the data point selection behavior, with all logic inherited.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Navigation;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.Views
{
    public class InternalDataPointSelectionBehavior : DataPointSelectionBehaviorBase
    {
    }
}
