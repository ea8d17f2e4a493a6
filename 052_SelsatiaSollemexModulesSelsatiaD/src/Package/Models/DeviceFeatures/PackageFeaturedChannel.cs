/*
 * Describes one featured channel by id, name, type URN, display-name rule, icon-provider rule and
 * the datapoints it maps. Unlike RawFeaturedChannel, it carries no Count.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.DeviceFeatures
{
	/// <summary>
	/// Represents a featured channel.
	/// </summary>
	public class PackageFeaturedChannel : IPackageFeaturedChannel
	{
		public string Id { get; internal set; }
		public string Name { get; internal set; }
		public string TypeUrn { get; internal set; }
		public string DisplayNameRule { get; internal set; }
		public string IconProviderRule { get; internal set; }

		public IEnumerable<IPackageFeaturedChannelDatapoint> Datapoints { get; internal set; }
	}
}
