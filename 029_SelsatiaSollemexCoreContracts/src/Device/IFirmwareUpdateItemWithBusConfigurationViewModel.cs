/*
 * Adds bus-configuration controls to a firmware-update entry: unlock, start/stop and get commands
 * with their display texts and tooltip, and flags for a running fetch and for foreign
 * configurations. It derives from IAsyncConstructor.
 */
using System;
using System.Windows.Input;
using Selsatia.Sollemex.Universal.Interfaces;

namespace Selsatia.Sollemex.Core.Contracts.Device
{
    public interface IFirmwareUpdateItemWithBusConfigurationViewModel : IAsyncConstructor
    {
        bool ShowForeignBusConfiguration { get; }
        ICommand BusConfigurationUnlockDeviceCommand { get; }
        ICommand BusConfigurationStartStopCommand { get; }
        string BusConfigurationStartStopText { get; }
        string BusConfigurationStartStopToolTip { get; }
        ICommand BusConfigurationGetConfigurationCommand { get; }
        string BusConfigurationGetConfigurationText { get; }
        bool IsGetBusConfigurationRunning { get; }
        bool BusConfigurationExists { get; }
        /// <summary>
        /// Non-nullable, so BusConfigurationExists is the separate flag for whether a configuration
        /// is present.
        /// </summary>
        DateTime BusConfigurationTimeStamp { get; }
    }
}
