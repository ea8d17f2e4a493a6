/*
 * A device-offered feature identified by type URN, listing the channels it provides.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;
using System.Collections.Generic;

public interface IRawProvidedFeature
{
    string TypeUrn { get; }

    IEnumerable<IRawFeaturedChannel> FeaturedChannels { get; }
}
