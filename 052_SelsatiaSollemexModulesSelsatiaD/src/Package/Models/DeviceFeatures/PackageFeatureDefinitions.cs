/*
 * Root of the package feature tree, pairing one device feature set with a sequence of component
 * feature sets. PackageComponentFeatures declares no members of its own.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.DeviceFeatures
{
	/// <summary>
	/// Represents package feature definitions.
	/// </summary>
	public class PackageFeatureDefinitions : IPackageFeatureDefinitions
	{
		public IPackageDeviceFeatures DeviceFeatures { get; internal set; }
		public IEnumerable<IPackageComponentFeatures> ComponentsFeatures { get; internal set; }
	}
}
