/*
 * String parameter holding a string default, a validity expression, a nullable encoding and a
 * nullable byte length. These are the same string-related members that RawParameterDefaultModel
 * has.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	public class RawParameterStringModel : RawParameterModelBase, IRawParameterStringModel
	{
		public string DefaultValue { get; internal set; }

		public string ValidityExpression { get; internal set; }

		public EncodingTypeEnum? Encoding { get; internal set; }

		public int? ByteLength { get; internal set; }
	}
}
