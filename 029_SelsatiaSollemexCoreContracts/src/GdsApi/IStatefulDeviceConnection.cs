/*
 * Per-device stateful GDS connection that tracks a ConnectionState while running device commands.
 * State and LocalizedState describe the current state, and the Is* flags expose individual
 * conditions for callers to test before acting. UpdateEvent and PropertyChanged notify observers
 * of changes. Most commands return IConnectionCommandResult wrappers, so callers can tell success,
 * user cancellation, transport failure and prohibited communication apart. SSDP input arrives
 * through HandleSsdpEventAsync, while ConnectAsync, CheckAuthorizationAsync and DisconnectAsync
 * manage authorization.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Interfaces.Progress;

namespace Selsatia.Sollemex.Core.Contracts.GdsApi
{
  public interface IStatefulDeviceConnection : INotifyPropertyChanged
  {
    /// <summary>
    /// These repeat the value and configuration events of IGdsApiConnection, because this interface
    /// inherits only INotifyPropertyChanged.
    /// </summary>
    event EventHandler<IGdsEventForValueChanged> OnValueChanged;
    event Action OnDeviceConfigurationChanged;
    event Action OnSubDeviceConfigurationChanged;
    event Action OnProjectConfigurationChanged;
    ConnectionState State { get; }
    bool HasGds { get; }

    /// <summary>
    /// Carries ConnectionUpdateEventArgs, unlike the argument-less Action events above.
    /// </summary>
    event EventHandler<ConnectionUpdateEventArgs> UpdateEvent;

    /// <summary>
    /// Localized description of current <see cref="State"/>
    /// </summary>
    string LocalizedState { get; }
    string IpString { get; }
    bool IsOffline { get; }
    bool IsPreCommissioning { get; }
    bool IsUnauthorized { get; }
    bool IsConnected { get; }
    bool IsGdsConnectionAvailable { get; }
    bool IsCommissioning { get; }
    bool IsReadable { get; }
    bool IsConfiguring { get;  }
    bool IsWaitingForDevice { get; }
    bool IsPaired { get; }
    string DeviceId { get; }

    Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> FireSetDeviceConfigAndKillConnection(
      params KeyValuePair<string, string>[] deviceConfiguration);

    /// <summary>
    /// Reboot, ClearAppDataAsync, FactoryReset, ConfigurationReset and ClearProjectData all return
    /// a restart response. GdsRestartType has Reboot, AppDataReset, FactoryReset,
    /// ConfigurationReset and ProjectDataReset kinds with matching names.
    /// </summary>
    Task<IConnectionCommandResult<IGdsResponseForRestart>> Reboot();

    Task<IConnectionCommandResult<IGdsResponseForRestart>> ClearAppDataAsync(bool allowForCommissioning = false);

    Task<IConnectionCommandResult<IGdsResponseForRestart>> FactoryReset();
    Task<IConnectionCommandResult<IGdsResponseForRestart>> ConfigurationReset();

    Task<IConnectionCommandResult<IGdsResponseForRestart>> ClearProjectData();

    /// <summary>
    /// showPasswordDialog defaults to true and returnGdsResponseOnUnauthorized to false. Both
    /// passwords are SecureString, so they are not held as plain managed strings.
    /// </summary>
    Task<IConnectionCommandResult<IGdsResponseForChangePassword>> ChangePassword(
      string userName,
      SecureString oldPassword,
      SecureString newPassword, bool showPasswordDialog = true, bool returnGdsResponseOnUnauthorized = false);
    
    /// <summary>
    /// Returns FirmwareUpdateResult directly rather than a command result, and takes the target URL
    /// and credentials as arguments.
    /// </summary>
    Task<FirmwareUpdateResult> UploadFirmwareAsync(
      IDevicePackage devicePackage,
      Uri deviceUrl,
      ICredentials credentials,
      IProgress progress);

    /// <summary>
    /// Shares its parameter list and result type with FireSetDeviceConfigAndKillConnection and
    /// SetDeviceConfigAndWaitToGetReadyForCommissioning, so the method chosen, not the arguments,
    /// selects the behaviour.
    /// </summary>
    Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> SetDeviceConfig(
      params KeyValuePair<string, string>[] deviceConfiguration);

    Task<IConnectionCommandResult<IImportedProject>> GetBackupProject(CancellationToken cancellationToken);

    /// <summary>
    /// isImplicit defaults to false here but to true in GetConfigurationFromDevice;
    /// commissioningMergeGuid is null when omitted.
    /// </summary>
    Task<IConnectionCommandResult<IImportedProject>> GetActiveProject(
      CancellationToken cancellationToken,
      bool isImplicit = false,
      string commissioningMergeGuid = null);


    /// <summary>
    /// fileName is optional and null when omitted.
    /// </summary>
    Task<IConnectionCommandResult<IProjectConfigurationResult>> GetConfigurationProject(
      CancellationToken cancellationToken,
      string fileName = null);

    Task<IConnectionCommandResult<HttpClientResult>> SaveProject(
      IPhysicalDeviceModel device,
      Stream content,
      CancellationToken cancellationToken);
    
    /// <summary>
    /// Returns the system properties without a command-result wrapper.
    /// </summary>
    Task<IGdsSystemProperties> GetSystemPropertiesAsync();
    
    /// <summary>
    /// Will be removed soon
    /// Use <see cref="IGdsApiSynchronizer.DisconnectAsync"/> instead
    /// Disconnects connection but let's the gds auth cookie or header authorization remain on device. Used for IPC and trades v1 communication
    /// </summary>
    [Obsolete("Use DisconnectAsync instead")]
    void Disconnect();

    bool IsConnectedWithAuthorizationHeaders();

    Task CommissioningStartedAsync();

    Task DataPointReadyTimeoutTransitionAsync();
    
    Task<IConnectionCommandResult<IGdsResponseForGetConfigurationFromDevice>> GetConfigurationFromDevice(
      bool isImplicit = true, bool thrownExceptions = false);

    /// <summary>
    /// Calls that omit chanelId use 1001.
    /// </summary>
    Task<IConnectionCommandResult<IGdsResponseForGetConfigurationFromChannel>> GetConfigurationFromChannel(
      int chanelId = 1001, bool thrownExceptions = false);

    /// <summary>
    /// showPasswordDialog defaults to true here, whereas ConnectAsync defaults it to false.
    /// </summary>
    Task<IConnectionCommandResult<IGdsResponseForGetDeviceConfiguration>> GetDeviceConfigurationIpcAsync(
      bool thrownExceptions = false,
      bool showPasswordDialog = true);

    /// <summary>
    /// internalValue defaults to true here but to null in IGdsApiConnection.GetValueAsync; the
    /// default comes from the interface the call is made through.
    /// </summary>
    Task<IConnectionCommandResult<IGdsResponseForGetValue>> GetValueAsync(
      string identifierValue,
      GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id,
      bool? internalValue = true,
      bool thrownExceptions = false);

    /// <summary>
    /// Same parameters and defaults as GetValueAsync, with a different name and the same result
    /// type.
    /// </summary>
    Task<IConnectionCommandResult<IGdsResponseForGetValue>> GetValueAsEvent(
      string identifierValue,
      GdsApiIdentificationType identificationType = GdsApiIdentificationType.Id,
      bool? internalValue = true,
      bool thrownExceptions = false);

    Task<IConnectionCommandResult<IGdsResponseForGetProcessView>> GetProcessViewAsync(bool thrownExceptions = false);

    Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> UnpairAsync();

    /// <summary>
    /// Overloaded on identifier type: a string argument selects this URN form, an int the
    /// datapoint-id form below, and the value is a string in both.
    /// </summary>
    Task<IConnectionCommandResult<IGdsResponseForSetValue>> SetDataPointValueAsync(
      string urn,
      string value);

    Task<IConnectionCommandResult<IGdsResponseForSetValue>> SetDataPointValueAsync(
      int datapointId,
      string value);

    /// <summary>
    /// The caller supplies the reboot step as a delegate, and the task wraps its execution.
    /// </summary>
    Task RebootWithXmlRpcAsync(Action executeRebootWithXmlRpc);

    Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> SetDeviceEntityName(string entityName);
    Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> SetDeviceLogicalName(string logicalName);
    Task<IConnectionCommandResult<IGdsResponseForGetLicenses>> GetRawLicenseFiles();

    Task<IConnectionCommandResult<IGdsResponseForRefreshLicenses>> RefreshLicensesOnDevice();

    void ActivateReadyDpEvents();

    /// <summary>
    /// Returns a plain bool rather than a command result.
    /// </summary>
    Task<bool> WaitOnConfiguringDoneAsync();

    /// <summary>
    /// Connects to GDS XmlRpc-Service
    /// If succeeded the <see cref="ConnectionState"/> will update
    /// If fails the <see cref="ConnectionState"/> will remain the same
    /// Call will not execute any GDS Api requests
    /// </summary>
    Task ConnectAsync(bool showPasswordDialog = false);

    /// <summary>
    /// Explicitly fires connect authorization command
    /// throws if transport layer error occured
    /// updates state on state change
    /// </summary>
    Task<ICheckAuthorizationResult> CheckAuthorizationAsync(bool checkFactoryPassword = true);

    /// <summary>
    /// Disconnects from GdsApi with deleting connect cookie
    /// </summary>
    Task DisconnectAsync();

    /// <summary>
    /// Takes an online flag and the discovered device model from an SSDP event.
    /// </summary>
    Task HandleSsdpEventAsync(bool online, IDiscoveredDeviceModel discoveredDeviceModel);
    /// <summary>
    /// Reports an operation's outcome to the connection as a single bool.
    /// </summary>
    Task OperationCompletedAsync(bool operationSucceed);
    Task<IConnectionCommandResult<IGdsResponseForSetDeviceConfiguration>> SetDeviceConfigAndWaitToGetReadyForCommissioning(params System.Collections.Generic.KeyValuePair<string, string>[] deviceConfiguration);
    /// <summary>
    /// Returns IApplicationCommandResult, which exposes only Success and Result, without the
    /// cancellation and transport flags of IConnectionCommandResult.
    /// </summary>
    Task<IApplicationCommandResult<IGdsApplicationEventForGetUsageStatistics>> GetUsageStatistics();
  }
}
