using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Services;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;

namespace Selsatia.Sollemex.Modules.SyriTro.Services
{
  /// <summary>
  /// Looks up dual-technology mappings in the device package named by a package id and filters them
  /// by sensor or actuator channel and style.
  /// </summary>
  public class DualTecMappingService : IDualTecMappingService
  {
    readonly IAvailableDevicePackageCollection availableDevicePackageCollection;

    public DualTecMappingService(IAvailableDevicePackageCollection availableDevicePackageCollection)
    {
      this.availableDevicePackageCollection = availableDevicePackageCollection;

    }

    /// <summary>
    /// Gets the related connection functions for the DualTec scenario.
    /// </summary>
    /// <param name="packageId">The device's package Id, which should provide the mapping. </param>
    /// <param name="sensorChannelUrn">The sensor channel URN.</param>
    /// <param name="sensorStyleUrn">The sensor style URN.</param>
    /// <param name="actuatorChannelUrn">The actuator channel URN.</param>
    /// <param name="actuatorStyleUrn">The actuator style URN.</param>
    /// <returns>The function group or null.</returns>
    public IEnumerable<IPackageDualTecMapping> GetConnectionFunctions(string packageId, string sensorChannelUrn, string sensorStyleUrn, string actuatorChannelUrn, string actuatorStyleUrn)
    {
      // A mapping is kept when it matches the sensor pair or the actuator pair, so one mapping can
      // come back for either side of the connection.
      return GetConditionalMappings(packageId, mapping => IsSensor(sensorChannelUrn, sensorStyleUrn, mapping) || IsActuator(actuatorChannelUrn, actuatorStyleUrn, mapping));
    }

    /// <summary>
    /// Gets the related function groups for a single channel visualization.
    /// </summary>
    /// <param name="packageId">The device's package Id, which should provide the mapping.</param>
    /// <param name="channelUrn">The sensor channel URN.</param>
    /// <param name="styleUrn">The sensor style URN.</param>
    /// <returns>The function groups or null.</returns>
    public IEnumerable<IPackageDualTecMapping> GetChannelFunctions(string packageId, string channelUrn, string styleUrn)
    {
      // The same channel and style are checked against both the sensor side and the actuator side
      // of each mapping.
      return GetConditionalMappings(packageId, mapping => IsSensor(channelUrn, styleUrn, mapping) || IsActuator(channelUrn, styleUrn, mapping));
    }

    /// <summary>
    /// Gets the related sensoric function groups for a single channel visualization.
    /// </summary>
    /// <param name="packageId">The device's package Id, which should provide the mapping.</param>
    /// <param name="channelUrn">The sensor channel URN.</param>
    /// <param name="styleUrn">The sensor style URN.</param>
    /// <returns>The function groups or null.</returns>
    public IEnumerable<IPackageDualTecMapping> GetSensorMappings(string packageId, string channelUrn, string styleUrn)
    {
      return GetConditionalMappings(packageId, mapping => IsSensor(channelUrn, styleUrn, mapping));
    }

    /// <summary>
    /// Gets the related actoric function groups for a single channel visualization.
    /// </summary>
    /// <param name="packageId">The device's package Id, which should provide the mapping.</param>
    /// <param name="channelUrn">The actuator channel URN.</param>
    /// <param name="styleUrn">The actuator style URN.</param>
    /// <returns>The function groups or null.</returns>
    public IEnumerable<IPackageDualTecMapping> GetActuatorMappings(string packageId, string channelUrn, string styleUrn)
    {
      return GetConditionalMappings(packageId, mapping => IsActuator(channelUrn, styleUrn, mapping));
    }

    /// <summary>
    /// Determines whether the given channel and style represent a sensor function.
    /// </summary>
    /// <param name="channelUrn">The channel URN.</param>
    /// <param name="styleUrn">The style URN.</param>
    /// <param name="mapping">The dual tec mapping.</param>
    /// <returns>True iff the given channel and style represent a sensor function.</returns>
    public bool IsSensor(string channelUrn, string styleUrn, IPackageDualTecMapping mapping)
    {
      // An empty or whitespace sensor style on the mapping acts as a wildcard, so only the channel
      // has to match; a null channel on both sides also counts as equal.
      return mapping.SensorChannelUrn == channelUrn && (string.IsNullOrWhiteSpace(mapping.SensorStyleUrn) || mapping.SensorStyleUrn == styleUrn);
    }

    /// <summary>
    /// Determines whether the given channel and style represent an actuator function.
    /// </summary>
    /// <param name="channelUrn">The channel URN.</param>
    /// <param name="styleUrn">The style URN.</param>
    /// <param name="mapping">The dual tec mapping.</param>
    /// <returns>True iff the given channel and style represent an actuator function.</returns>
    public bool IsActuator(string channelUrn, string styleUrn, IPackageDualTecMapping mapping)
    {
      // Unlike the sensor side, the actuator style has no wildcard and must equal the given style
      // exactly, null included.
      return mapping.ActuatorChannelUrn == channelUrn && mapping.ActuatorStyleUrn == styleUrn;
    }

    /// <summary>
    /// Returns null, not an empty array, when the package declares no dual-technology mappings;
    /// entries of other types are dropped.
    /// </summary>
    static IPackageDualTecMapping[] GetPackageDualTecMappings(IPackageDeviceModel packageDeviceModel) =>
      packageDeviceModel.DualTecMappings?.OfType<IPackageDualTecMapping>().ToArray();

    /// <summary>
    /// An unknown package id yields null, which callers receive unchanged as a null sequence.
    /// </summary>
    IPackageDualTecMapping[] GetDeviceMappings(string packageId) =>
      availableDevicePackageCollection[packageId] is { } device ? GetPackageDualTecMappings(device) : null;

    /// <summary>
    /// The filter is lazy and runs again on each enumeration; null passes through, so every public
    /// query can return null.
    /// </summary>
    IEnumerable<IPackageDualTecMapping> GetConditionalMappings(string packageId, Func<IPackageDualTecMapping, bool> condition) =>
      GetDeviceMappings(packageId)?.Where(condition);
  }
}
