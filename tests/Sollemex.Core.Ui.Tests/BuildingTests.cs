using System.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.Buildings.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Model.Validation;
using Selsatia.Sollemex.Core.Ui.Buildings;
using Selsatia.Sollemex.Core.Ui.Interfaces.Buildings;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;
using Xunit;

namespace Selsatia.Sollemex.Core.Ui.Tests
{
	/// <summary>
	/// The building zoom and building wizard through the classes CoreUiModuleRegistry's LoadBuildingTypes
	/// registers, replayed as the registry makes them (the group also registers WPF views), with Core's registrations of the
	/// name validator and the location model; the zoom view model, whose constructor sorts through CollectionViewSource, and
	/// the module services are mocked.
	/// </summary>
	public class BuildingTests : ReplayedRegistrations
	{
		public BuildingTests()
		{
			builder.RegisterType<NamePropertyValidator>().As<IPropertyValidator>();
			builder.RegisterType<LocationModel>().As<ILocationModel>();
			builder.RegisterGeneric(typeof(OrderingCalculator<>)).As(typeof(IOrderingCalculator<>));
			builder.RegisterType<LocationService>().As<ILocationService>();
		}

		[Fact]
		public void WizardPlacesFloorsUnderTheBuildingAndRoomsUnderTheFloorWhereTheZoomFindsTheirParents()
		{
			var entryPoint = Mock.Of<ILocationModel>(l => l.Id == new IdObject("projects/$p/location/$root", "root"));
			builder.RegisterType<RoomToIconIdConverter>().As<IRoomToIconIdConverter>();
			builder.RegisterType<TypedElementTemplateFactory>().As<ITypedElementTemplateFactory>();
			var container = Build(Mock.Get(Mock.Of<IBuildingFactory>(f => f.GetEntryPoint() == entryPoint)));
			var templates = container.Resolve<ITypedElementTemplateFactory>();
			var locations = container.Resolve<ILocationService>();

			var building = templates.CreateBuilding("House", 1);
			var floor = templates.Create(TypedElementSubTypeEnum.Floor, UiTypeEnum.Building, "First floor", building.Id, 2, building.LogicalName);
			var garage = templates.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.Garage, "Garage", floor.Id, 3, building.LogicalName, floor.LogicalName);
			var secondGarage = templates.Create(TypedElementSubTypeEnum.Room, UiTypeEnum.Garage, "Garage", floor.Id, 4, building.LogicalName, floor.LogicalName, garage.LogicalName);

			Assert.Equal(new[] { "root", building.Id.Id, floor.Id.Id }, new[] { building, floor, garage }.Select(l => locations.GetLocationId(l).Id));
			Assert.Equal(new[] { "63", "74", "141" }, new[] { building, floor, garage }.Select(l => l.IconId));
			Assert.Equal("3", garage.SmartIndex);
			Assert.NotEqual(garage.LogicalName, secondGarage.LogicalName);
		}

		[Theory]
		[InlineData(1, "room")]
		[InlineData(2, "floor")]
		public void ZoomFindsTheLocationOfADeviceTileAtTheAskedLevel(int level, string expected)
		{
			var device = Mock.Of<IServiceObject>();
			var room = Mock.Of<ILocationModel>(l => l.Id == new IdObject("projects/$p/location/$root/location/$floor/location/$room", "room"));
			repository.Setup(r => r.GetAssociatedEntities<ILocationModel>(device, QualifiedNames.Associations.IsLocatedIn)).Returns(new SelsatiaObservableCollection<ILocationModel>(new[] { room }));

			Assert.Equal(expected, Build().Resolve<ILocationService>().GetLocationId(device, level).Id);
		}

		[Fact]
		public void ZoomStateIsRestoredOnceAndForgottenWhenTheProjectCloses()
		{
			var level = Mock.Of<IServiceObject>();
			var events = new Prism.Events.EventAggregator();
			builder.RegisterInstance(events).As<Prism.Events.IEventAggregator>();
			builder.RegisterType(Internal("Buildings.BuildingZoomStateProvider")).As<IBuildingZoomStateProvider>();
			var selection = Mock.Of<ISelectedTreeItemViewModelCollectionProvider>(p => p.GetLast() == Mock.Of<Contracts.IViewModel>(v => v.Id == new IdObject("projects/$p/location/$r", "r")));
			var state = Build(Mock.Get(Mock.Of<IBuildingZoomViewCurrentLevelProvider>(p => p.CurrentLevel == level)), Mock.Get(selection)).Resolve<IBuildingZoomStateProvider>();

			state.Set();
			var restored = state.Get();
			Assert.Same(level, restored.Level);
			Assert.Equal("r", restored.Selected.Id);
			Assert.Null(state.Get());

			state.Set();
			events.GetEvent<ClosedProjectEvent>().Publish(null);
			Assert.Null(state.Get());
		}
	}
}
