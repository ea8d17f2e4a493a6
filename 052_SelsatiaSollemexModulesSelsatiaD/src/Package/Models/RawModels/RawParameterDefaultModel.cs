/*
 * Keeps every constraint as a plain string, such as the default, ShowDerived, minimum, maximum,
 * resolution, unit and digits, where the typed parameter models use numbers or booleans. It also
 * carries the string-model members: validity expression, nullable encoding and nullable byte
 * length.
 */
using System;
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	/// <summary>
	/// Specific default parameter model that is xsi specific different to all other parameter models.
	/// </summary>
	public class RawParameterDefaultModel : RawParameterModelBase, IRawParameterDefaultModel
	{
		public string DefaultValue { get; internal set; }

		public IEnumerable<string> Values { get; internal set; }

		public string ShowDerived { get; internal set; }

		public string Minimum { get; internal set; }

		public string Maximum { get; internal set; }

		/// <summary>
		/// Has the same nested pair-of-pairs shape as the Ranges of the typed models, but both
		/// parts of each inner tuple are strings.
		/// </summary>
		public IEnumerable<Tuple<Tuple<string, string>, Tuple<string, string>>> Ranges { get; internal set; }

		public string Resolution { get; internal set; }

		public string Unit { get; internal set; }

		public string Digits { get; internal set; }

		public string ValidityExpression { get; internal set; }

		public EncodingTypeEnum? Encoding { get; internal set; }

		public int? ByteLength { get; internal set; }
	}
}
