/*
 * Boolean parameter whose default value is kept as an unparsed string alongside the shared
 * parameter members.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	public class RawParameterBoolModel : RawParameterModelBase, IRawParameterBoolModel
	{
		public string DefaultValue { get; internal set; }
	}
}
