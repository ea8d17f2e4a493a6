namespace Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures
{
  using System.Collections.Generic;

  public interface IPackageSupportedFeature :
    IPackageParameterSetsHostModel,
    IPackageParameterHostBaseModel
  {
    /// <summary>
    /// Urn of the requested device feature
    /// </summary>
    string TypeUrn { get; }

    /// <summary>
    /// DEPRECATED
    /// </summary>
    string MappingTypeUrn { get; }

    /// <summary>
    /// Urn of the system function the generated channel reacts on (channelTypeUrn)
    /// </summary>
    string ChannelTypeUrn { get; }
    /// <summary>
    /// Datapoint mappings for the generated channel.
    /// </summary>
    IEnumerable<IPackageFeaturedChannelDatapoint> Datapoints { get; }
  }
}
