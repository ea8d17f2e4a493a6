namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;
using System.Collections.Generic;

/// <summary>
///   Definiert die geräteweiten Support-Aussagen über die zu verwendenden Datenpunkte,
///   falls das Gerät ein Feature auf globaler Gerätebasis anbieten kann.
/// </summary>
public interface IRawSupportedFeature
{
    string TypeUrn { get; }

    /// <summary>
    /// MappingTypeUrn is kept apart from TypeUrn, so the feature type and the mapping used for its
    /// datapoints can differ.
    /// </summary>
    string MappingTypeUrn { get; }

    IEnumerable<IRawFeaturedChannelDatapoint> Datapoints { get; }
}
