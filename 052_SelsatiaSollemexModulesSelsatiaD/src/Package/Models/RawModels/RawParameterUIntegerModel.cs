/*
 * Unsigned integer parameter shaped like RawParameterIntegerModel but with uint bounds, ranges and
 * resolution, so it cannot hold negative limits. The default remains an unparsed string.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	public class RawParameterUIntegerModel : RawParameterModelBase, IRawParameterUIntegerModel
	{
		public string DefaultValue { get; internal set; }

		public uint? Minimum { get; internal set; }

		public uint? Maximum { get; internal set; }

		public IEnumerable<Tuple<Tuple<string, uint>, Tuple<string, uint>>> Ranges { get; internal set; }

		public uint? Resolution { get; internal set; }

		public string Unit { get; internal set; }
	}
}
