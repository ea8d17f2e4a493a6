/*
 * Enumerations used to build GDS API requests. Each member has an implicit value from 0 in
 * declaration order, so inserting or reordering members renumbers those after it.
 */
namespace Selsatia.Sollemex.Core.Contracts.GdsApi.Requests
{
  public enum GdsApiAppName
  {
    Dcs
  }

  public enum GdsApiConstraints
  {
    Compact,
    Devices,
    Device,
    Channels,
    DataPoints,
    Timers,
    Scenes,
    Sequences,
    SwitchTimes,
    SwitchTimeSets,
    Rooms,
    Trades,
    Urns,
    Application,
    Applications,
    Components,
    Definitions,
    PeerDevices
  }

  public enum GdsApiEventType
  {
    List,
    All,
    None,
    Devices,
    Channels,
    DataPoints
  }

  public enum GdsApiGetConfigurationFilter
  {
    ConstraintEnabled,
    ConstraintVisible,
    ConstraintRecursive,
    ConstraintAll,
    ConstraintCompactEnabled,
    ConstraintCompactVisible,
    ConstraintCompactRecursive,
    ConstraintCompactComplete,
    ConstraintCompactMetadata,
    ConstraintCompactParameters
  }

  /// <summary>
  /// Tells a request whether its identifier string is an id, a URN or an alias; the connection
  /// methods default to Id.
  /// </summary>
  public enum GdsApiIdentificationType
  {
    Id,
    Urn,
    Alias
  }

  public enum GdsApiMessageFormat
  {
    Default,
    Json,
    Xml
  }

  public enum GdsApiRequestKey
  {
    RequestedConfiguration
  }

  public enum GdsApplicationType
  {
    Generic,
    Ui,
    System,
    Field,
    Test
  }

  /// <summary>
  /// Restart kinds passed to IGdsApiConnection.Restart, ranging from reboots and object-model
  /// restarts to data resets and shutdown.
  /// </summary>
  public enum GdsRestartType
  {
    Device,
    Reboot,
    DeviceManager,
    ObjectModel,
    AppDataReset,
    ProjectDataReset,
    FactoryReset,
    ConfigurationReset,
    ShutDown,
    PeerDevicesReset
  }
}
