/*
 * Contracts for a low-level GDS API connection, plus result types shared with stateful
 * connections. IGdsApiConnection offers typed async requests that return GDS responses, most with
 * a thrownExceptions flag, and events for value, configuration, state and shutdown notifications.
 * ConnectionState lists the states a device connection reports. IConnectionCommandResult wraps a
 * response with a ConnectionCommandResultState and boolean flags for common outcomes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Security;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using IGdsResponseForGetConfigurationFromChannel =
  Selsatia.Sollemex.Core.Contracts.GdsApi.Responses.IGdsResponseForGetConfigurationFromChannel;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
  /// <summary>
  /// States reported by IStatefulDeviceConnection.State; values are implicit from 0 in declaration
  /// order, so reordering members changes their numbers.
  /// </summary>
  public enum ConnectionState
  {
    Discovered,
    ConnectionEstablished,
    UnAuthorized,
    Offline,
    FirmwareUpdate,
    WaitingForDevice,
    PreCommissioning,
    CommissioningDownload,
    Configuring,
    ConfiguringAccess,
    ConfiguringNoAccess,
    Connecting,
    Timeout
  }

  /// <summary>
  /// Succeeded has the value 0, so a default or unassigned field of this type reads as Succeeded.
  /// </summary>
  public enum ConnectionCommandResultState
  {
    Succeeded,
    UserCanceled,
    TransportLayerFailure,

    CommunicationProhibited,
    ResourceUnavailable
  }

  /// <summary>
  /// Covariant in T, so a result holding a derived response type can be used where one for a base
  /// response type is expected.
  /// </summary>
  public interface IConnectionCommandResult<out T>
  {
    T Result { get; }

    bool Success { get; }

    bool IsUserCanceled { get; }

    bool TransportLayerFailure { get; }

    ConnectionCommandResultState State { get; }

    bool CommunicationProhibited { get; }
  }

  /// <summary>
  /// Both flags are settable, so the implementation fills in the outcome after running the check.
  /// </summary>
  public interface ICheckAuthorizationResult
  {
    bool AuthorizedAndReadable { get; set; }

    bool Canceled { get; set; }
  }

  /// <summary>
  /// The Action events carry no sender or arguments, so their handlers learn only that a
  /// configuration changed.
  /// </summary>
  public interface IGdsApiConnection
  {
    event EventHandler<EventArgs> ConnectionFailureEvent;
    event EventHandler<IGdsEventForValueChanged> OnValueChanged;
    event Action OnProjectConfigurationChanged;
    event Action OnDeviceConfigurationChanged;
    event Action OnSubDeviceConfigurationChanged;
    event EventHandler<IGdsEventForShutDown> OnShutDown;
    event EventHandler<IGdsEventForStateChanged> OnStateChanged;

    /// <summary>
    /// Because of params, callers can pass the pairs inline or as an array; passing none gives an
    /// empty array.
    /// </summary>
    Task<IGdsResponseForSetDeviceConfiguration> FireSetDeviceConfigAndKillConnection(
      params KeyValuePair<string, string>[] deviceConfiguration);

    Task<IGdsResponseForGetConfigurationFromDevice> GetConfigurationFromDeviceAsync(
      string objectIdUrn,
      GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id,
      bool thrownExceptions = false);

    Task<IGdsResponseForGetConfigurationFromChannel> GetConfigurationFromChannelAsync(
      string objectIdUrn,
      GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id,
      bool thrownExceptions = false);

    Task<IGdsResponseForGetDeviceConfiguration> GetDeviceConfigurationIpcAsync(bool thrownExceptions = false);

    /// <summary>
    /// Unlike the other getters, thrownExceptions has no default here, so every call must supply
    /// it.
    /// </summary>
    Task<IGdsResponseForGetAppValue> GetAppValueAsync(
      GdsApiAppName appName,
      GdsApiRequestKey requestKey,
      bool thrownExceptions);

    /// <summary>
    /// internalValue defaults to null here but to true in IStatefulDeviceConnection.GetValueAsync.
    /// C# takes the default from the type the call is made through, so omitting the argument gives
    /// different values on the two paths.
    /// </summary>
    Task<IGdsResponseForGetValue> GetValueAsync(
      string identifierValue,
      GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id,
      bool? internalValue = null,
      bool thrownExceptions = false);

    Task<IGdsResponseForGetProcessView> GetProcessViewAsync(bool thrownExceptions = false);

    /// <summary>
    /// This single-pair overload and the dictionary overload both default ipc to true.
    /// </summary>
    Task<IGdsResponseForSetDeviceConfiguration> SetDeviceConfigurationAsync(
      string key,
      string value,
      bool ipc = true,
      bool thrownExceptions = false);

    Task<IGdsResponseForSetDeviceConfiguration> SetDeviceConfigurationAsync(
      IDictionary<string, object> configuration,
      bool ipc = true,
      bool thrownExceptions = false);

    Task<IGdsResponseForSetValue> SetValueAsync(
      object value,
      string identifierValue,
      GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id,
      bool? internalValue = null,
      bool thrownExceptions = false);

    Task<IGdsResponseForChangePassword> ChangePassword(
      string userName,
      SecureString oldPassword,
      SecureString newPassword,
      bool thrownExceptions = false);

    Task<IGdsResponseForRestart> Restart(GdsRestartType restartType, bool thrownExceptions = false);

    Task<IGdsResponseForGetLicenses> GetLicenses(
      string vendor = null,
      string domain = null,
      string feature = null,
      bool raw = true,
      bool thrownExceptions = false);

    Task<IGdsResponseForRefreshLicenses> RefreshLicenses(bool thrownExceptions = false);

    /// <summary>
    /// Both type arguments are given explicitly and no request instance is passed, so the call
    /// supplies nothing beyond the type TRequest.
    /// </summary>
    Task<TResult> RequestApplicationEvent<TRequest, TResult>()
      where TRequest : IGdsRequest
      where TResult : IGdsResponse;

    Task<T> GetApplicationEvent<T>(IGdsResponseForGetApplicationEvent request);
  }
}
