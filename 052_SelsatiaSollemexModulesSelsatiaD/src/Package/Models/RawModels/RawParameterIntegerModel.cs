/*
 * Integer parameter with nullable int bounds and resolution and a string default. It differs from
 * the float model only in its number type and in lacking Digits.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	public class RawParameterIntegerModel : RawParameterModelBase, IRawParameterIntegerModel
	{
		public string DefaultValue { get; internal set; }

		public int? Minimum { get; internal set; }

		public int? Maximum { get; internal set; }

		public IEnumerable<Tuple<Tuple<string, int>, Tuple<string, int>>> Ranges { get; internal set; }

		public int? Resolution { get; internal set; }

		public string Unit { get; internal set; }
	}
}
