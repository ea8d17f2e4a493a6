namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces
{
    using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;

    /// <summary>
    /// Input channel of a wireless technical contact; it raises technical alarms, never burglar alarms.
    /// </summary>
    public interface IWirelessTechnicalContactChannelModel : IInputChannelModel
    {
    }
}
