/*
 * Describes a provided feature by its type URN and its featured channels, as the Core contract
 * counterpart of RawProvidesFeature.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.DeviceFeatures
{
	/// <summary>
	/// Represents a provided feature.
	/// </summary>
	public class PackageProvidedFeature : IPackageProvidedFeature
	{
		public string TypeUrn { get; internal set; }
		public IEnumerable<IPackageFeaturedChannel> FeaturedChannels { get; internal set; }
	}
}
