/*
 * Holds an enumeration parameter of a device package: the allowed value strings and a default, on
 * top of everything the shared base model stores. The public constructor passes the common
 * arguments to the base constructor and keeps the two enum-specific values. Clone goes through the
 * protected copy constructor, which copies the base state first and then these two fields.
 */
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
	public class PackageParameterEnumModel: PackageParameterModelBase, Core.Contracts.Package.IPackageParameterEnumModel
	{
		public PackageParameterEnumModel(string id, string key, string label, string index, int count,
			IEnumerable<Core.Contracts.Package.IPackageParameterDependency> dependencies, IEnumerable<string> values, string defaultValue, 
			ObvobexHintEnum obvobexHint, bool copyToChannel, bool persist, Core.Contracts.Package.ParameterAdoptionType adoptable, bool usedInConfiguration,
			IEnumerable<XElement> gdsMetaInformation, string groupId, string helpText,
			IEnumerable<Core.Contracts.Package.IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, Core.Contracts.Package.ParameterReferenceType referenceType)
			: base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration,
			gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
		{
			Values = values;
			DefaultValue = defaultValue;
		}

		protected PackageParameterEnumModel(PackageParameterEnumModel origin)
			: base(origin)
		{
			// Values is a reference assignment, so a clone and its origin share the same sequence
			// object.
			Values = origin.Values;
			DefaultValue = origin.DefaultValue;
		}

		#region IPackageParameterEnumModel
		public IEnumerable<string> Values { get; internal set; }

		/// <summary>
		/// The default is stored as given and is not checked against Values, so it may name an
		/// entry that is not in the list.
		/// </summary>
		public string DefaultValue { get; internal set; }
		#endregion

		#region ICloneable
		public override object Clone()
		{
			return new PackageParameterEnumModel(this);
		}
		#endregion
	}
}
