using Selsatia.Sollemex.Core.Contracts.Components;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    /// <summary>
    /// Wireless repeater component; repeaters always belong to the intrusion area.
    /// </summary>
    public interface IRepeaterWirelessComponentModel : IAlarmComponentModel
    {
    }
}
