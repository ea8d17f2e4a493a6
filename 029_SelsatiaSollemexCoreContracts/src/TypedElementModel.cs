/*
 * Base model for typed elements. It keeps type, subtype, UI type, icon, logical name and smart
 * index in the base class's property store through Get and Set, and leaves the addressing scheme
 * prefix and group to subclasses.
 */
using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Contracts
{
	public abstract class TypedElementModel : EntityModelBase, ITypedElementModel
	{
		public abstract string AddressingSchemePrefix { get; }
		public abstract AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup { get; }

		protected TypedElementModel(IIdObject idObject) : base(idObject)
		{
			// Starts as an empty array, so enumerating associations on a new model yields nothing
			// instead of meeting null.
			ForeignUrnAssociationCollection = new QualifiedName[0];
		}

		public IEnumerable<QualifiedName> ForeignUrnAssociationCollection { get; set; }

		public TypedElementTypeEnum Type
		{
			get => Get<TypedElementTypeEnum>();
			set => Set(value);
		}

		public TypedElementSubTypeEnum SubType
		{
			get => Get<TypedElementSubTypeEnum>();
			set => Set(value);
		}

		public UiTypeEnum UiType
		{
			get => Get<UiTypeEnum>();
			set => Set(value);
		}

		public string IconId
		{
			get => Get<string>();
			set => Set(value);
		}

		public string LogicalName
		{
			get => Get<string>();
			set => Set(value);
		}

		public string SmartIndex
		{
			get => Get<string>();
			set => Set(value);
		}

		public void SetForeignUrn(string urn)
		{
		}
	}
}
