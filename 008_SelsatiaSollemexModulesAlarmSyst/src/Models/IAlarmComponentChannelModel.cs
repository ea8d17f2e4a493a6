using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models
{
    /// <summary>
    /// Channel of a wireless alarm component.
    /// </summary>
    public interface IAlarmComponentChannelModel : IChannelModel
    {
    }
}
