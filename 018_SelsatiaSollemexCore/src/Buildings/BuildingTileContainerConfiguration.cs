/*
 * Holds two fixed lists of location templates, the standard set and the advanced set. Each entry
 * pairs a sub type, a UI type, a number and a localized resource string. Both lists are built once
 * per instance when the object is created and are exposed through getters without setters, so
 * callers can read them but cannot swap them out. The standard list covers buildings, building
 * parts, floors, rooms and control cabinets, while every advanced entry is a room with the bedroom
 * UI type and differs only in its number and name.
 */
namespace Selsatia.Sollemex.Core.Buildings
{
	using System.Collections.Generic;
	using Selsatia.Sollemex.Core.Buildings.Models;
	using Selsatia.Sollemex.Core.Contracts.Buildings;
	using Selsatia.Sollemex.Core.Contracts.Buildings.ViewModel;
	using Selsatia.Sollemex.Resources;
	using Selsatia.Sollemex.Universal.Types;

	public class BuildingTileContainerConfiguration : IBuildingTileContainerConfiguration
	{
		/// <summary>
		/// Entries here may share all three leading values. The room and neutral element entries
		/// both use the room sub type, the bedroom UI type and 139, and differ only in their
		/// resource string. The four floor entries differ only by number and name.
		/// </summary>
		public IEnumerable<ILocationViewModelTemplate> StandardTemplates { get; } = new List<ILocationViewModelTemplate>
		{
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Building, UiTypeEnum.Building, 63, Resources.Building),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.BuildingPart, UiTypeEnum.BuildingPart, 390, Resources.Apartment),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Floor, UiTypeEnum.Floor, 135, Resources.Cellar),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Floor, UiTypeEnum.Floor, 136, Resources.GroundFloor),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Floor, UiTypeEnum.Floor, 137, Resources.UpperFloor),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Floor, UiTypeEnum.Floor, 138, Resources.AtticFloor),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 139, Resources.Room),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.ControlCabinet, UiTypeEnum.ControlCabinet, 134, Resources.ControlCabinet),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Building, UiTypeEnum.Building, 132, Resources.OutsideArea),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 139, Resources.NeutralElement),
		};

		/// <summary>
		/// Every entry in this list uses the room sub type and the bedroom UI type. Anything that
		/// picks a template by those two values alone cannot tell these entries apart without also
		/// using the number or the name.
		/// </summary>
		public IEnumerable<ILocationViewModelTemplate> AdvancedTemplates { get; } = new List<ILocationViewModelTemplate>
		{
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 29, Resources.Workroom),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 23, Resources.Bathroom),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 144, Resources.Entrance),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 16, Resources.DiningRoom),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 32, Resources.FitnessRoom),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 18, Resources.Corridor),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 34, Resources.Garage),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 36, Resources.Garden),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 50, Resources.VisitorsToilet),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 133, Resources.BuildingPart),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 19, Resources.Nursery),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 17, Resources.Kitchen),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 30, Resources.Bedroom),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 146, Resources.Terrace),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 42, Resources.Stairs),
			new LocationViewModelTemplate(TypedElementSubTypeEnum.Room, UiTypeEnum.Bedroom, 24, Resources.LivingRoom),
		};
	}
}
