/*
 * Channel parameter with a list of string values, a nullable ShowDerived flag and an optional
 * ParameterChannelSelectionType restriction, any of which may be null.
 */
using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	public class RawParameterChannelModel : RawParameterModelBase, IRawParameterChannelModel
	{
		public IEnumerable<string> Values { get; internal set; }

		public bool? ShowDerived { get; internal set; }

		public ParameterChannelSelectionType? RestrictSelection { get; internal set; }
	}
}
