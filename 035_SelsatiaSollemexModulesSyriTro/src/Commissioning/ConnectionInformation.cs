/*
 * Bundles an actuator channel, a sensor channel and the function mapping that links them into one
 * read-only connection record.
 */
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Commissioning;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;

namespace Selsatia.Sollemex.Modules.SyriTro.Commissioning
{
  /// <inheritdoc />
  public class ConnectionInformation : IConnectionInformation
  {
    /// <inheritdoc />
    public ConnectionInformation(IDualTecChannelInformation actuator,
                                 IMappingInformation mapping,
                                 IDualTecChannelInformation sensor)
    {
      // Arguments are stored exactly as given, with no null checks, so a null channel or mapping
      // reaches whoever reads these properties.
      Actuator = actuator;
      Mapping = mapping;
      Sensor = sensor;
    }

    /// <inheritdoc />
    public IDualTecChannelInformation Actuator { get; }

    /// <inheritdoc />
    public IMappingInformation Mapping { get; }

    /// <inheritdoc />
    public IDualTecChannelInformation Sensor { get; }
  }
}
