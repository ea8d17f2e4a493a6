/*
 * Describes a feature channel: identity, optional count, naming and icon rules, and its datapoint
 * mappings.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

using System.Collections.Generic;

public interface IRawFeaturedChannel
{
    /// <summary>
    /// Null means no count was given.
    /// </summary>
    int? Count { get; }

    string Id { get; }

    string Name { get; }

    string TypeUrn { get; }

    string DisplayNameRule { get; }

    string IconProviderRule { get; }

    IEnumerable<IRawFeaturedChannelDatapoint> Datapoints { get; }
}
