using System.Collections.Generic;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures
{
	/// <summary>
	/// Raw model of mapping channel.xml which represents the §channel.xml file in t_mapping folder.
	/// </summary>
	public class RawChannelMappingDefinition : IRawChannelMappingDefinition
	{
		/// <summary>
		/// Identifies the type this mapping belongs to, as distinct from the channel type.
		/// </summary>
		public string TypeUrn { get; internal set; }
		public string ChannelTypeUrn { get; internal set; }
		public string Name { get; internal set; }

		/// <summary>
		/// Parameter sets applied to a channel mapped by this definition.
		/// </summary>
		public IEnumerable<IRawParameterSet> ParameterSets { get; internal set; }
	}
}
