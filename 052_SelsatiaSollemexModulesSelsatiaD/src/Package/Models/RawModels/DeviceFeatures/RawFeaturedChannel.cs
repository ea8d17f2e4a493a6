/*
 * Raw featured channel with the same members as PackageFeaturedChannel, plus a nullable Count.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures
{
	/// <summary>
	/// Raw representation FeaturedChannel element in featuredDefinitions.xml in mapping folder.
	/// </summary>
	public class RawFeaturedChannel : IRawFeaturedChannel
	{
		/// <summary>
		/// Nullable, so any reader must handle null, and PackageFeaturedChannel has no member to
		/// carry this value over.
		/// </summary>
		public int? Count { get; internal set; }
		public string Id { get; internal set; }
		public string Name { get; internal set; }
		public string TypeUrn { get; internal set; }
		public string DisplayNameRule { get; internal set; }
		public string IconProviderRule { get; internal set; }

		public IEnumerable<IRawFeaturedChannelDatapoint> Datapoints { get; internal set; }
	}
}
