/*
 * Describes an integer package parameter on top of the base parameter data: a default kept as
 * text, int lower and upper bounds, a sequence of bounded sub-ranges, an integer step and a unit.
 * The public constructor sends the shared arguments to the base and stores the rest. Clone calls
 * the protected copy constructor, which rebuilds the base part through the base copy constructor
 * and then copies each integer-specific property.
 */
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
	public class PackageParameterIntegerModel: PackageParameterModelBase, Core.Contracts.Package.IPackageParameterIntegerModel
	{
		public PackageParameterIntegerModel(string id, string key, string label, string index, int count,
			IEnumerable<Core.Contracts.Package.IPackageParameterDependency> dependencies,
			string defaultValue, int minimum, int maximum,
			IEnumerable<Tuple<Tuple<string, int>, Tuple<string, int>>> ranges, int resolution, string unit,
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
		}

		protected PackageParameterIntegerModel(PackageParameterIntegerModel origin)
			: base(origin)
		{
			DefaultValue = origin.DefaultValue;
			Minimum = origin.Minimum;
			Maximum = origin.Maximum;
			// Ranges is a reference assignment, so the clone and its origin share one sequence.
			Ranges = origin.Ranges;
			Resolution = origin.Resolution;
			Unit = origin.Unit;
		}

		#region IPackageParameterIntegerModel
		public string DefaultValue { get; internal set; }

		public int Minimum { get; internal set; }

		public int Maximum { get; internal set; }

		/// <summary>
		/// Each entry pairs two (string, int) tuples; order and bounds are not checked when stored.
		/// </summary>
		public IEnumerable<Tuple<Tuple<string, int>, Tuple<string, int>>> Ranges { get; internal set; }

		public int Resolution { get; internal set; }

		public string Unit { get; internal set; }
		#endregion

		#region ICloneable
		public override object Clone()
		{
			return new PackageParameterIntegerModel(this);
		}
		#endregion
	}
}
