/*
 * Models a string package parameter on top of the base parameter data: a default value, a validity
 * expression, an encoding and a byte length. The public constructor hands the shared arguments to
 * the base and keeps the four string-specific values. Clone goes through the protected copy
 * constructor, which copies the base part and then each of the four.
 */
using Selsatia.Sollemex.Universal.Types;
using System.Collections.Generic;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models
{
	public class PackageParameterStringModel: PackageParameterModelBase, Core.Contracts.Package.IPackageParameterStringModel
	{
		/// <summary>
		/// Unlike the numeric models, obvobexHint comes before the string-specific arguments here, so
		/// argument order differs from the sibling constructors.
		/// </summary>
		public PackageParameterStringModel(string id, string key, string label, string index, int count,
			IEnumerable<Core.Contracts.Package.IPackageParameterDependency> dependencies,
			string defaultValue, ObvobexHintEnum obvobexHint, string validityExpression, EncodingTypeEnum encoding, int byteLength,
			bool copyToChannel, bool persist, Core.Contracts.Package.ParameterAdoptionType adoptable, bool usedInConfiguration,
			IEnumerable<XElement> gdsMetaInformation, string groupId, string helpText,
			IEnumerable<Core.Contracts.Package.IPackageParameterChangeAttributes> changeAttributes, bool reference, string referenceSet, string referenceKey, Core.Contracts.Package.ParameterReferenceType referenceType) 
			: base(id, key, label, index, count, dependencies, obvobexHint, copyToChannel, persist, adoptable, usedInConfiguration,
				gdsMetaInformation, groupId, helpText, changeAttributes, reference, referenceSet, referenceKey, referenceType)
		{
			// None of the four values is validated here; a null or empty default is stored as is.
			DefaultValue = defaultValue;
			// The validity expression is kept as a plain string; nothing in this class compiles it
			// or applies it to the default.
			ValidityExpression = validityExpression;
			Encoding = encoding;
			ByteLength = byteLength;
		}

		protected PackageParameterStringModel(PackageParameterStringModel origin)
			: base(origin)
		{
			DefaultValue = origin.DefaultValue;
			ValidityExpression = origin.ValidityExpression;
			Encoding = origin.Encoding;
			ByteLength = origin.ByteLength;
		}

		#region IPackageParameterStringModel
		public string DefaultValue{ get; internal set; }

		public string ValidityExpression { get; internal set; }

		public EncodingTypeEnum Encoding { get; internal set; }

		/// <summary>
		/// ByteLength is a plain int stored without a range check, so zero or negative values pass
		/// through unchanged.
		/// </summary>
		public int ByteLength { get; internal set; }
		#endregion

		#region ICloneable
		public override object Clone()
		{
			return new PackageParameterStringModel(this);
		}
		#endregion
	}
}
