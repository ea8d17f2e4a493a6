/*
 * Raw counterpart of PackageDeviceFeatures, with the same three members. It is typed by this
 * module's raw interfaces instead of Core contracts, and only this assembly can set it.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures
{
	/// <summary>
	/// Raw representation DeviceFeatures in featuredDefinitions.xml in mapping folder.
	/// </summary>
	public class RawDeviceFeatures : IRawDeviceFeatures
	{
		public IEnumerable<IRawProvidedFeature> ProvidedFeatures { get; internal set; }
		public IEnumerable<IRawSupportedFeature> SupportedFeatures { get; internal set; }
		public IRawSlotsDefinitions SlotDefinitions { get; internal set; }


	}
}
