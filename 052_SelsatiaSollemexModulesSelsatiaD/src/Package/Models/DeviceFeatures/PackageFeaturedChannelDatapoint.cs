/*
 * Maps one datapoint from a source name to a target name, and only this assembly can set either
 * value.
 */
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.DeviceFeatures
{
	/// <summary>
	/// Represents a featured channel datapoint.
	/// </summary>
	public class PackageFeaturedChannelDatapoint : IPackageFeaturedChannelDatapoint
	{
		public string SourceName { get; internal set; }
		public string TargetName { get; internal set; }
	}
}
