using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;
using Selsatia.Sollemex.Universal.Collections;
using Xunit;
using static Sollemex.Tests.Shared.UndispatchedValidator;
using static Sollemex.Tests.Shared.RegistryWithoutViews;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Tests
{
	/// <summary>
	/// Timers and scenes (004) through the classes GdsFunctionalChannelsRegistry registers, with Core's services mocked.
	/// The tiles' and container's view models observe with WPF's weak event managers, and the service's channel lists
	/// filter live the same way, which Mono lacks: the settings they hand to the service are run here.
	/// </summary>
	public class GdsFunctionalChannelsTests
	{
		private readonly Mock<IRepository> repository = new Mock<IRepository>();
		private readonly Mock<IReportValueDataSourceFactory> reportValues = new Mock<IReportValueDataSourceFactory>();
		private readonly IContainer container;
		private readonly IPhysicalDeviceModel device = Mock.Of<IPhysicalDeviceModel>(d => d.EntityName == "Actuator");
		private readonly Mock<IFunctionalChannelServiceFactory> channelServiceFactory = new Mock<IFunctionalChannelServiceFactory>();

		public GdsFunctionalChannelsTests()
		{
			var builder = new ContainerBuilder();
			// Load itself makes the tiles' registrations at once (their types need PresentationFramework): its three
			// groups are run, which hold the service, the models' settings and the reports.
			RegisterModuleWithoutViews(builder, new GdsFunctionalChannelsRegistry(), "RegisterCommonClasses", "RegisterProjectScope", "RegisterValidators");
			builder.RegisterInstance(Mock.Of<IRepositoryFactory>(f => f.CreateRepository() == repository.Object));
			builder.Register(c => Mock.Of<ILocalizedDefaultChannelNameProvider<ISceneSetModel>>());
			builder.Register(c => Mock.Of<ILocalizedDefaultChannelNameProvider<ISwitchTimeSetModel>>());
			builder.Register((c, p) => Mock.Of<IGenericReportSource>(r => r.Left == new List<IReportValueDataSource>() && r.Right == new List<IReportValueDataSource>()));
			foreach (var mock in new Mock[] { reportValues, new Mock<IFocusSelectionBuffer>(), new Mock<IEntityAddressingScheme>(), new Mock<IResolveDataPointInvalidityService>(), new Mock<IFreeChannelService>(),
				new Mock<IFullQualifiedNameFactory>(), new Mock<IDefinitionsNameProvider>() })
			{
				builder.RegisterInstance(mock.Object).As(mock.GetType().GetGenericArguments()[0]);
			}
			builder.RegisterInstance(channelServiceFactory.Object).As<IFunctionalChannelServiceFactory>();
			builder.RegisterInstance(Mock.Of<IDevicesCollectionProvider>(d => d.GetAllPhysicalDevices() == new SelsatiaObservableCollection<IPhysicalDeviceModel>(new[] { device })));
			builder.RegisterInstance(Mock.Of<ICurrentProjectProvider>());
			builder.RegisterInstance(Mock.Of<INavigationRequestCreator>());
			container = builder.Build();
		}

		/// <summary>
		/// The factory as the registry registers it (the tests register a mock after it for the validators).
		/// </summary>
		private IFunctionalChannelServiceFactory RegisteredServiceFactory() => container.Resolve<IEnumerable<IFunctionalChannelServiceFactory>>().First();

		private static T Channel<T>(Func<IIdObject, IChannelInformation, Func<IParameterSetsModel>, T> create, params string[] dataPoints) where T : class
		{
			var channel = create(new IdObject("http://localhost/channels/1"), new ChannelInformation(), () => null);
			foreach (var dataPoint in dataPoints)
			{
				((dynamic)channel).SceneDataPoints.Add(new SceneDataPoint { EntityId = dataPoint });
			}
			return channel;
		}

		[Fact]
		public void ScenesGetOneConfigurationPerDataPointAtTheFirstFreeIndexEnabledOnceValued()
		{
			var sceneSet = Channel((i, c, p) => new SceneSetModel(i, c, p), "dp1", "dp2");
			sceneSet.SceneConfigurations.Add(new SceneConfiguration { Index = 2 });
			var service = RegisteredServiceFactory().Create();

			service.CreateTimeOrSceneSetting(sceneSet);
			service.CreateTimeOrSceneSetting(sceneSet);
			Assert.Equal(new[] { 2, 1, 3 }, sceneSet.SceneConfigurations.Select(s => s.Index));
			Assert.All(sceneSet.SceneDataPoints, dp => Assert.Equal(new[] { 1, 3 }, dp.SceneDataPointConfigurations.Select(c => c.Index)));
			Assert.DoesNotContain(sceneSet.SceneDataPoints.SelectMany(dp => dp.SceneDataPointConfigurations), c => c.Enabled);

			sceneSet.SceneDataPoints.ElementAt(0).SceneDataPointConfigurations.ElementAt(1).Value = "1";
			service.UpdateModel(sceneSet);
			Assert.Equal(new[] { false, true }, sceneSet.SceneDataPoints.ElementAt(0).SceneDataPointConfigurations.Select(c => c.Enabled));
			Assert.DoesNotContain(sceneSet.SceneDataPoints.ElementAt(1).SceneDataPointConfigurations, c => c.Enabled);

			repository.Verify(r => r.Update<ISceneSetModel>(sceneSet), Times.Exactly(2));
		}

		[Fact]
		public void TimerSettingsOfASwitchTimeSetAreAddedWithTheirDataPointConfigurations()
		{
			var switchTimeSet = Channel((i, c, p) => new SwitchTimeSetModel(i, c, p), "dp1");
			var service = RegisteredServiceFactory().Create();

			service.CreateTimeOrSceneSetting(switchTimeSet);
			service.CreateTimeOrSceneSetting(switchTimeSet);

			Assert.Equal(new[] { 1, 2 }, switchTimeSet.TimerConfigurations.Select(t => t.Index));
			Assert.Equal(Resources.Resources.TimerSetting, switchTimeSet.TimerConfigurations.ElementAt(0).Name);
			Assert.Equal(new[] { 1, 2 }, switchTimeSet.SceneDataPoints.ElementAt(0).SceneDataPointConfigurations.Select(c => c.Index));
		}

		[Fact]
		public void ScenesReportListsTheEnabledSceneSetsWithTheirSettings()
		{
			var enabled = Channel((i, c, p) => new SceneSetModel(i, c, p));
			enabled.Enabled = true;
			enabled.LogicalName = "SceneSet1";
			var service = RegisteredServiceFactory().Create();
			service.CreateTimeOrSceneSetting(enabled);
			var channels = Mock.Of<IFunctionalChannelService>(s => s.GetChannels<ISceneSetModel>(device) == new SelsatiaObservableCollection<ISceneSetModel>(new ISceneSetModel[] { enabled, Channel((i, c, p) => new SceneSetModel(i, c, p)) }));

			var rows = container.Resolve<ISceneSetValueService>().CreateValues(channels, new List<IDataPointModel>(), device);

			Assert.Equal("SceneSet1", rows.Single().LogicalName);
			Assert.Equal("Actuator", rows.Single().DeviceName);
			Assert.Single(rows.Single().Settings);
			reportValues.Verify(f => f.Create(Resources.Resources.SceneSetting, 0));
		}

		[Fact]
		public void TimersReportListsTheEnabledSwitchTimeSetsWithTheirTimerSettings()
		{
			var enabled = Channel((i, c, p) => new SwitchTimeSetModel(i, c, p), "dp1");
			enabled.Enabled = true;
			enabled.LogicalName = "SwitchTimeSet1";
			RegisteredServiceFactory().Create().CreateTimeOrSceneSetting(enabled);
			var channels = Mock.Of<IFunctionalChannelService>(s => s.GetChannels<ISwitchTimeSetModel>(device) == new SelsatiaObservableCollection<ISwitchTimeSetModel>(new ISwitchTimeSetModel[] { enabled, Channel((i, c, p) => new SwitchTimeSetModel(i, c, p)) }));

			var rows = container.Resolve<ITimerChannelValueService>().CreateValues(channels, new List<IDataPointModel>(), device);

			Assert.Equal("SwitchTimeSet1", rows.Single().LogicalName);
			Assert.Single(rows.Single().Settings);
			reportValues.Verify(f => f.Create(Resources.Resources.TimerSetting, 0));
		}

		[Fact]
		public void SceneSetValidatorWarnsAboutEnabledSceneSetsWithoutDataPointsValuesOrScenes()
		{
			var empty = Channel((i, c, p) => new SceneSetModel(i, c, p));
			empty.Enabled = true;
			var complete = Channel((i, c, p) => new SceneSetModel(i, c, p), "dp1");
			complete.Enabled = true;
			complete.SceneConfigurations.Add(new SceneConfiguration { Index = 1 });
			complete.SceneDataPoints.Single().SceneDataPointConfigurations.Add(new SceneDataPointConfiguration { Index = 1, ExitValue = "0" });
			var unvalued = Channel((i, c, p) => new SceneSetModel(i, c, p), "dp2");
			unvalued.Enabled = true;
			unvalued.SceneConfigurations.Add(new SceneConfiguration { Index = 1 });
			var channels = new ISceneSetModel[] { empty, complete, unvalued, Channel((i, c, p) => new SceneSetModel(i, c, p)) };
			channelServiceFactory.Setup(f => f.Create(It.IsAny<string>(), It.IsAny<string[]>())).Returns(Mock.Of<IFunctionalChannelService>(s => s.GetChannels<ISceneSetModel>(device) == new SelsatiaObservableCollection<ISceneSetModel>(channels)));

			var validator = Undispatched(container.Resolve<IEnumerable<IValidator>>().OfType<Validators.SceneSetValidator>().Single());
			validator.Validate();

			Assert.Equal(3, validator.Messages.Count());
			Assert.False(validator.HasError());
		}
	}
}
