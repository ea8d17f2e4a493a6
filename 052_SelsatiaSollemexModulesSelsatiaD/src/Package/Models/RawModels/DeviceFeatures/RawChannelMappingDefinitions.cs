using System.Collections.Generic;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures
{
	/// <summary>
	/// Raw model of mapping channel.xml which represents the §channels.xml file in t_mapping folder.
	/// </summary>
	public class RawChannelMappingDefinitions : IRawChannelMappingDefinitions
	{
		/// <summary>
		/// One entry per channel element; empty or null when the file lists none.
		/// </summary>
		public IEnumerable<IRawChannelMappingDefinition> ChannelMappings { get; internal set; }
	}
}
