using Selsatia.Sollemex.Core.Contracts.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.DeviceFeatures
{
	/// <summary>
	/// Represents the component features.
	/// </summary>
	public class PackageComponentFeatures : IPackageComponentFeatures
	{

	}
}
