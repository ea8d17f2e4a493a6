using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.DeviceFeatures;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.DeviceFeatures
{
    /// <summary>
    /// Raw representation of featured channel definitions.
    /// </summary>
    public class RawComponentFeatures : IRawComponentFeatures
	{

	}
}
