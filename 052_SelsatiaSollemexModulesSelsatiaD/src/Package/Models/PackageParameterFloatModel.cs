/*
 * Describes a floating-point package parameter on top of the base parameter data: a default kept
 * as text, double lower and upper bounds, a sequence of bounded sub-ranges, a step size, a unit
 * and a digit count. The public constructor passes the shared arguments to the base and stores the
 * float-specific ones. Clone calls the protected copy constructor, which rebuilds the base part
 * through the base copy constructor and then copies each float-specific property.
 */
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
	public class PackageParameterFloatModel: PackageParameterModelBase, Core.Contracts.Package.IPackageParameterFloatModel
	{
		public PackageParameterFloatModel(string id, string key, string label, string index, int count,
			IEnumerable<Core.Contracts.Package.IPackageParameterDependency> dependencies, 
			string defaultValue, double minimum, double maximum,
			IEnumerable<Tuple<Tuple<string, double>, Tuple<string, double>>> ranges, double resolution, string unit,
			int digits,
			ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, Core.Contracts.Package.ParameterAdoptionType adoptable, bool usedInConfiguration,
			IEnumerable<XElement> gdsMetaInformation, string groupId, string helpText,
			IEnumerable<Core.Contracts.Package.IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, Core.Contracts.Package.ParameterReferenceType referenceType) 
			: base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration,
				gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
		{
			// The default stays a string; it is neither parsed nor compared with Minimum or
			// Maximum here.
			DefaultValue = defaultValue;
			Minimum = minimum;
			Maximum = maximum;
			Ranges = ranges;
			Resolution = resolution;
			Unit = unit;
			// Digits is stored without a range check; nothing in this class rounds or formats
			// values with it.
			Digits = digits;
		}

		protected PackageParameterFloatModel(PackageParameterFloatModel origin)
			: base(origin)
		{
			DefaultValue = origin.DefaultValue;
			Minimum = origin.Minimum;
			Maximum = origin.Maximum;
			// Ranges is a reference assignment, so the clone and its origin share one sequence.
			Ranges = origin.Ranges;
			Resolution = origin.Resolution;
			Unit = origin.Unit;
			Digits = origin.Digits;
		}

		#region IPackageParameterFloatModel
		public string DefaultValue { get; internal set; }

		public double Minimum { get; internal set; }

		public double Maximum { get; internal set; }

		/// <summary>
		/// Each entry pairs two (string, double) tuples; their order and bounds are not checked
		/// when stored.
		/// </summary>
		public IEnumerable<Tuple<Tuple<string, double>, Tuple<string, double>>> Ranges { get; internal set; }

		public double Resolution { get; internal set; }

		public string Unit { get; internal set; }

		public int Digits { get; internal set; }
		#endregion

		#region ICloneable
		public override object Clone()
		{
			return new PackageParameterFloatModel(this);
		}
		#endregion
	}
}
