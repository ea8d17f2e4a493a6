/*
 * Plain carriers for raw dual-tec mapping data. Each function mapping links a function URN to
 * optional sensor and actuator channel and style URNs. RawDualTecMappings bundles those mappings
 * with the lists of function info and channel info, and a channel can carry a nullable
 * classification.
 */
using Selsatia.Sollemex.Modules.SyriTro.Contracts.Mapping;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	public class RawDualTecChannelInfo
	{
		public string ChannelUrn { get; internal set; }
		public DualTecChannelClassification? Classification { get; internal set; }
	}

	public class RawDualTecFunctionInfo
	{
		public string FunctionUrn { get; internal set; }
	}

	public class RawDualTecMappings
	{
		public IEnumerable<RawDualTecFunctionMapping> FunctionMappings { get; internal set; }
		public IEnumerable<RawDualTecFunctionInfo> FunctionInfos { get; internal set; }
		public IEnumerable<RawDualTecChannelInfo> ChannelInfos { get; internal set; }
	}

	public class RawDualTecFunctionMapping
	{
		public string FunctionUrn { get; internal set; }
		public string SensorChannelUrn { get; internal set; } = null;
		public string SensorStyleUrn { get; internal set; } = null;
		public string ActuatorChannelUrn { get; internal set; } = null;
		public string ActuatorStyleUrn { get; internal set; } = null;
	}
}
