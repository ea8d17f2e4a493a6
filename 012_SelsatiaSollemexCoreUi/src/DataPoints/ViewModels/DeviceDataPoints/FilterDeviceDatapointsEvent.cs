/*
 * Declares a Prism pub/sub event carrying SelsatiaEventArgs; publishers and subscribers find it by
 * type.
 */
using Selsatia.Sollemex.Universal.Infrastructure;
using Prism.Events;

namespace Selsatia.Sollemex.Core.Ui.DataPoints.ViewModels.DeviceDataPoints
{
    public class FilterDeviceDatapointsEvent : PubSubEvent<SelsatiaEventArgs>
    {
    }
}
