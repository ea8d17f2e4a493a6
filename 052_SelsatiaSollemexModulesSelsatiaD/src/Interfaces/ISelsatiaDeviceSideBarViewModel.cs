/*
 * Declares the bindable surface of a sidebar view model for one physical device. It exposes
 * commands to disconnect, apply IP and date-time settings, open firmware settings and save names,
 * credentials and notes, alongside device details and network validity flags. Changes reach the
 * view through INotifyPropertyChanged, field errors through IDataErrorInfo, and finished actions
 * through INotifyActionPerformed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Interactivity.DialogHelper;
using Selsatia.Sollemex.Universal.Interfaces;
using Prism.Interactivity.InteractionRequest;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces {
  public interface ISelsatiaDeviceSideBarViewModel : INotifyPropertyChanged, IDataErrorInfo, INotifyActionPerformed {
    
    IPhysicalDeviceModel Model { get; }
    ICommand DisconnectFromDeviceCommand { get; }
    ICommand UpdateIpConfigurationCommand { get; }
    ICommand NavigateToFirmwareSettingsCommand { get; }
    IIpConfiguration Ipconfiguration { get; }
    bool ShowIpConfigurationEditor { get; set; }
    /// <summary>
    /// Prism interaction request: raising it asks the view to show a confirmation dialog and hands
    /// back the DialogConfirmation with the user's answer.
    /// </summary>
    InteractionRequest<DialogConfirmation> DialogConfirmationInteractionRequest { get; }

    string IpAddress { get; }
    string CurrentVersion { get; }
    ICommand SubmitIpCommand { get; }
    /// <summary>
    /// Each network field has its own settable validity flag, so one invalid field can be tracked
    /// apart from the others.
    /// </summary>
    bool IsDefaultGatewayValid { get; set; }
    bool IsIpValid { get; set; }
    bool IsPrimaryDnsValid { get; set; }
    bool IsSecondaryDnsValid { get; set; }
    bool IsSubnetmaskValid { get; set; }
    string Name { get; set; }
    ICommand SaveEntityNameCommand { get; }
    ICommand SaveLogicalNameCommand { get; }
    ICommand UpdateDateTimeConfigurationCommand { get; }
    ITimeZone SelectedTimeZone { get; set; }
    IEnumerable<ITimeZone> TimeZones { get; }
    /// <summary>
    /// Unlike SelectedTimeZone it has no setter, so the view cannot change the selected area
    /// through binding.
    /// </summary>
    IZoneModel SelectedSecurityArea { get; }

    /// <summary>
    /// Typed as WPF Visibility rather than bool, so it binds straight to a control's Visibility
    /// without a converter.
    /// </summary>
    Visibility ShowSecurity { get; }
    string ActionMessage { get; }
    IEnumerable<IZoneModel> SecurityAreas { get; }
    bool IsDhcpOn { get; set; }
    bool ShowDeviceStatusLabel { get; }
    bool IsSearchingForDiscovery { get; }
    string HelpChapter { get; }
    bool TimeServerControlIsAvailble { get; }
    string DeviceStatusLabel { get; }
    bool IsPaired { get; }
    bool ShowVisuMaster { get; set; }
    bool IsVisuMaster { get; }
    string LogicalName { get; set; }
    bool LogicalNameReadOnly { get; }
    string Category { get; }
    string ProjectId { get; }
    string ProductName { get; }
    string OrderNumber { get; }
    string OrderInformationSingleString { get; }
    string DeviceCredentials { get; set; }
    /// <summary>
    /// Takes the entered credential text and returns a string.
    /// </summary>
    Func<string, string> DeviceCredentialsValidation { get; }
    ICommand SaveDeviceCredentialsCommand { get; }
    ICommand OpenScanViewCommand { get; }
    string InstallerNotes { get; set; }
    ICommand SaveInstallerNodesCommand { get; }
  }
}
