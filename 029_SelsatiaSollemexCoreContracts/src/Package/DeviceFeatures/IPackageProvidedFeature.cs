/*
 * Describes a feature that a package device provides, made up of its type URN and the channels
 * that carry it.
 */
namespace Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures
{
  using System.Collections.Generic;

  public interface IPackageProvidedFeature
  {
    string TypeUrn { get; }

    IEnumerable<IPackageFeaturedChannel> FeaturedChannels { get; }
  }
}
