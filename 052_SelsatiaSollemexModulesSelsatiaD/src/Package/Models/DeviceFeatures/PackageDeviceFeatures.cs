/*
 * Holds a package's device features: the features it provides, the features it supports, and its
 * slot definitions. It has the same shape as RawDeviceFeatures but uses Core contract types, and
 * only this assembly can set its members.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.DeviceFeatures
{
	/// <summary>
	/// Represents the device features.
	/// </summary>
	public class PackageDeviceFeatures : IPackageDeviceFeatures
	{
		public IEnumerable<IPackageProvidedFeature> ProvidedFeatures { get; internal set; }
		public IEnumerable<IPackageSupportedFeature> SupportedFeatures { get; internal set; }
		public IPackageSlotsDefinitionsModel SlotDefinitions { get; internal set; }
	}
}
