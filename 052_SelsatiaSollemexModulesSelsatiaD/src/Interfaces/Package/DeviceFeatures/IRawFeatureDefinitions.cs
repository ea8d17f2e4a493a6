/*
 * Ties device-wide features (provided, supported, slots) to a collection of component feature
 * sets.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

using System.Collections.Generic;

public interface IRawFeatureDefinitions
{
    IRawDeviceFeatures DeviceFeatures { get; }

    IEnumerable<IRawComponentFeatures> ComponentsFeatures { get; }
}
