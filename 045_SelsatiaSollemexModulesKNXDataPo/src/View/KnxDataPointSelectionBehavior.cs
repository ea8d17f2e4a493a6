using Selsatia.Sollemex.Core.Ui.DataPoints.Views;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.View
{
    /// <summary>
    /// Behavior for KNX data point selection
    /// </summary>
    public class KnxDataPointSelectionBehavior : DataPointSelectionBehaviorBase
    {
    }
}
