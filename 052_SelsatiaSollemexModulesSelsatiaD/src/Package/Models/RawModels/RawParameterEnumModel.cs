using System.Collections.Generic;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	/// <summary>
	/// Specific enum parameter model that is xsi specific different to all other parameter models.
	/// </summary>
	public class RawParameterEnumModel : RawParameterModelBase, IRawParameterEnumModel
	{
		/// <summary>
		/// Allowed enum values as strings; DefaultValue is not checked against this list here.
		/// </summary>
		public IEnumerable<string> Values { get; internal set; }

		public string DefaultValue { get; internal set; }
	}
}
