/*
 * Describes a supported feature by its type, mapping-type and channel-type URNs, its parameter
 * sets and its datapoint mappings. It adds ChannelTypeUrn and ParameterSets, which
 * RawSupportedFeature does not hold.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.DeviceFeatures
{
	/// <summary>
	/// Represents a supported feature.
	/// </summary>
	public class PackageSupportedFeature : IPackageSupportedFeature
	{
		public string TypeUrn { get; internal set; }
		public string MappingTypeUrn { get; internal set; }
		public string ChannelTypeUrn { get; internal set; }
		public IPackageParameterSetsModel ParameterSets { get; internal set; }
		public IEnumerable<IPackageFeaturedChannelDatapoint> Datapoints { get; internal set; }

	}
}
