using System.Collections.Generic;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures
{
	/// <summary>
	/// Raw representation SupportedFeature element in featuredDefinitions.xml in mapping folder.
	/// </summary>
	public class RawSupportedFeature : IRawSupportedFeature
	{
		public string TypeUrn { get; internal set; }
		/// <summary>
		/// Mapping type used to match this feature, separate from TypeUrn.
		/// </summary>
		public string MappingTypeUrn { get; internal set; }
		public IEnumerable<IRawFeaturedChannelDatapoint> Datapoints { get; internal set; }
	}
}
