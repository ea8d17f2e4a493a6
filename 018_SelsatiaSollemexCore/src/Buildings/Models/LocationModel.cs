/*
 * Location entity model that adds a tile size to the typed element base and gives locations their
 * own addressing scheme prefix and separator group.
 */
namespace Selsatia.Sollemex.Core.Buildings.Models
{
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Buildings;
	using Selsatia.Sollemex.Universal.Types;

	public class LocationModel : TypedElementModel, ILocationModel
	{
		public LocationModel(IIdObject idObject = null)
			: base(idObject)
		{
		}

		public override string AddressingSchemePrefix => "urn:gds:loc";

		public override AddressingSchemePreSeparatorGroup AddressingSchemePreSeparatorGroup => AddressingSchemePreSeparatorGroup.Location;

		/// <summary>
		/// Stored through the base's Get and Set rather than through a field.
		/// </summary>
		public int Tilesize
		{
			get { return this.Get<int>(); }
			set { this.Set(value); }
		}
	}
}
