/*
 * Typed element model for zones. It sets its type to Zone on construction, uses the zone
 * addressing prefix and group, and defines equality by exact runtime type and Id.
 */
namespace Selsatia.Sollemex.Core.Contracts
{
	public class ZoneModel : TypedElementModel, IZoneModel
	{
		public ZoneModel(ConfigurationServiceClient.Contracts.IIdObject idObject)
			: base(idObject)
		{
			Type = Universal.Types.TypedElementTypeEnum.Zone;
		}

		public override string AddressingSchemePrefix => "urn:gds:zne";
		public override AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.Zone;

		/// <summary>
		/// Name and ToString both return EntityName.
		/// </summary>
		public string Name => EntityName;

		public bool IsVisible
		{
			get => Get<bool>();
			set => Set(value);
		}

		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// Comparing GetType() means an instance of a ZoneModel subclass never equals a plain
			// ZoneModel, even when both have the same Id.
			if (obj == null || GetType() != obj.GetType())
			{
				return false;
			}

			var that = obj as ZoneModel;

			if (that != null && that.Id.Equals(Id))
			{
				return true;
			}

			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return EntityName;
		}
	}
}
