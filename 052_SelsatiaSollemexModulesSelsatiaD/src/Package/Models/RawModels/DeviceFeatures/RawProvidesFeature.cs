using System.Collections.Generic;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures
{
    /// <summary>
    /// Raw representation ProvidesFeature element in featuredDefinitions.xml in mapping folder
    /// </summary>
    public class RawProvidesFeature : IRawProvidedFeature
	{
		/// <summary>
		/// Type identifier of the feature that the featured channels provide.
		/// </summary>
		public string TypeUrn { get; internal set; }
		public IEnumerable<IRawFeaturedChannel> FeaturedChannels { get; internal set; }

	}
}
