using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    /// <summary>
    /// Wireless glass break detector channel: stay-armed bypass and a single detector profile.
    /// </summary>
    public interface IGlassBreakDetectorWirelessChannelModel : IChannelModel, IStayArmedAware, IDetectorProfile1Aware
    {
    }
}
