/*
 * Root of the raw feature tree, holding one raw device feature set and a sequence of raw component
 * feature sets. RawComponentFeatures declares no members.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures
{
	/// <summary>
	/// Raw representation of feature definition files.
	/// </summary>
	public class RawFeatureDefinitions : IRawFeatureDefinitions
	{
		public IRawDeviceFeatures DeviceFeatures { get; internal set; }
		public IEnumerable<IRawComponentFeatures> ComponentsFeatures { get; internal set; }
	}
}
