namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel
{
    using System.Collections.Generic;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Components;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;

    /// <summary>
    /// View model for alarm diagnostics grid items (devices, control units, keyfobs etc.)
    /// </summary>
    public interface IAlarmDiagnosticsItemViewModel
    {
        /// <summary>
        /// Gets the type of the item.
        /// </summary>
        string Type { get; }

        /// <summary>
        /// Gets the name of the item.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets an icon path for type of the device.
        /// </summary>
        string Icon { get; }

        /// <summary>
        /// Gets the name of the location.
        /// </summary>
        string LocationName { get; }

        /// <summary>
        /// Gets the hardware id of the device.
        /// </summary>
        string HardwareId { get; }

        /// <summary>
        /// Gets the location names representation.
        /// </summary>
        IEnumerable<string> LocationNamesRepresentation { get; }

        /// <summary>
        /// Gets the device signal value.
        /// </summary>
        string Signal { get; set; }

        /// <summary>
        /// Gets a value indicating if signal is displayed in alarm state.
        /// </summary>
        bool IsSignalHighlighted { get; }

        /// <summary>
        /// Gets the device battery value.
        /// </summary>
        string Battery { get; }

        /// <summary>
        /// Gets a value indicating if battery is displayed in alarm state.
        /// </summary>
        bool IsBatteryHighlighted { get; }

        /// <summary>
        /// Gets the last device timestamp value.
        /// </summary>
        string TimeStamp { get; }

        /// <summary>
        /// Gets the security area icon id.
        /// </summary>
        string SecurityAreaIconId { get; }

        /// <summary>
        /// Gets the data points.
        /// </summary>
        IEnumerable<IDataPointModel> DataPoints { get; }

        /// <summary>
        /// Gets or sets a value indicating if monitoring is disabled.
        /// </summary>
        bool MonitoringDisabled { get; set; }

        /// <summary>
        /// Gets the Id.
        /// </summary>
        IIdObject Id { get; }

        /// <summary>
        /// Clears the values.
        /// </summary>
        void ClearValues();

        /// <summary>
        /// Sets the signal and battery properties from the data point.
        /// </summary>
        /// <param name="datapointValue">The value.</param>
        void SetSignalQualityProperties(string datapointValue);
    }
}
