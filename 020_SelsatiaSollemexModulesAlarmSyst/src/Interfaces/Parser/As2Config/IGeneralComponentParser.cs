namespace Selsatia.Sollemex.Modules.AlarmSystem.Interfaces.Parser.As2Config
{
  using System.Xml.Linq;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Components;
  using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;

  /// <summary>
  /// Serializes general attributes
  /// </summary>
  public interface IGeneralComponentParser
  {
    /// <summary>
    /// Serialize general attributes
    /// </summary>
    /// <param name="node">XElement node</param>
    /// <param name="device">SubDevice</param>
    /// <param name="deviceName">Overridden device name.</param>
    void SerializeGeneralAttributes(XElement node, IAlarmSystemSubDeviceModel device, string deviceName);

    /// <summary>
    /// Serializes the general attributes.
    /// </summary>
    /// <param name="node">XElement node</param>
    /// <param name="alarmComponent">The alarm component model.</param>
    /// <param name="channel">The Channel</param>
    void SerializeGeneralAttributes(XElement node, IAlarmComponentModel alarmComponent, IChannelModel channel);
  }
}
