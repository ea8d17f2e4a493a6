using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures
{
	/// <summary>
	/// Represents a raw featured channel datapoint.
	/// </summary>
	public class RawFeaturedChannelDatapoint : IRawFeaturedChannelDatapoint
	{
		/// <summary>
		/// Maps a datapoint name on the source side to a name on the target side.
		/// </summary>
		public string SourceName { get; internal set; }
		public string TargetName { get; internal set; }
	}
}
