/*
 * Float parameter whose bounds, resolution and digits are nullable numbers while DefaultValue
 * stays a string. Nothing here checks the default against Minimum or Maximum.
 */
using System;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels
{
	public class RawParameterFloatModel : RawParameterModelBase, IRawParameterFloatModel
	{
		public string DefaultValue { get; internal set; }

		public double? Minimum { get; internal set; }

		public double? Maximum { get; internal set; }

		/// <summary>
		/// Each entry pairs two tuples, and each of those pairs a string with a double.
		/// </summary>
		public IEnumerable<Tuple<Tuple<string, double>, Tuple<string, double>>> Ranges { get; internal set; }

		public double? Resolution { get; internal set; }

		public string Unit { get; internal set; }

		public int? Digits { get; internal set; }
	}
}
