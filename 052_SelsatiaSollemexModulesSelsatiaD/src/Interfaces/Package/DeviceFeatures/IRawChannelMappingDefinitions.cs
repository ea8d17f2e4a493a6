/*
 * Groups the channel mappings of a package into one enumerable collection.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;
using System.Collections.Generic;

public interface IRawChannelMappingDefinitions
{
    IEnumerable<IRawChannelMappingDefinition> ChannelMappings { get; }
}
