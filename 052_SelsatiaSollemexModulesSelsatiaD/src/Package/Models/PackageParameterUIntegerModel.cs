/*
 * Describes an unsigned-integer package parameter on top of the base parameter data: a text
 * default, uint bounds, sub-ranges built from (string, uint) pairs, a uint step and a unit. The
 * public constructor forwards the shared arguments to the base and stores the rest. Clone uses the
 * protected copy constructor, which rebuilds the base part through the base copy constructor and
 * then copies each unsigned-specific property.
 */
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
	public class PackageParameterUIntegerModel: PackageParameterModelBase, Core.Contracts.Package.IPackageParameterUIntegerModel
	{
		public PackageParameterUIntegerModel(string id, string key, string label, string index, int count,
			IEnumerable<Core.Contracts.Package.IPackageParameterDependency> dependencies, string defaultValue, uint minimum, uint maximum,
			IEnumerable<Tuple<Tuple<string, uint>, Tuple<string, uint>>> ranges, uint resolution, string unit,
			ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, Core.Contracts.Package.ParameterAdoptionType adoptable, bool usedInConfiguration,
			IEnumerable<XElement> gdsMetaInformation, string groupId, string helpText,
			IEnumerable<Core.Contracts.Package.IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, Core.Contracts.Package.ParameterReferenceType referenceType)
			: base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration,
				gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
		{
			// Minimum and Maximum are uint, so negative bounds cannot be expressed; the default
			// string is not parsed or checked against them.
			DefaultValue = defaultValue;
			Minimum = minimum;
			Maximum = maximum;
			Ranges = ranges;
			Resolution = resolution;
			Unit = unit;
		}

		protected PackageParameterUIntegerModel(PackageParameterUIntegerModel origin)
			: base(origin)
		{
			DefaultValue = origin.DefaultValue;
			Minimum = origin.Minimum;
			Maximum = origin.Maximum;
			// Ranges is a reference assignment, so a clone shares the origin's sequence.
			Ranges = origin.Ranges;
			Resolution = origin.Resolution;
			Unit = origin.Unit;
		}

		#region IPackageParameterUIntegerModel
		public string DefaultValue { get; internal set; }

		public uint Minimum { get; internal set; }

		public uint Maximum { get; internal set; }

		public IEnumerable<Tuple<Tuple<string, uint>, Tuple<string, uint>>> Ranges { get; internal set; }

		/// <summary>
		/// Resolution is stored as given, and zero is accepted.
		/// </summary>
		public uint Resolution { get; internal set; }

		public string Unit { get; internal set; }
		#endregion

		#region ICloneable
		public override object Clone()
		{
			return new PackageParameterUIntegerModel(this);
		}
		#endregion
	}
}
