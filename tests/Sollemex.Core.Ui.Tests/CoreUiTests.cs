using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Ui.Reports;
using Selsatia.Sollemex.Core.Ui.Reports.ReportDataSources.Factories.BuildingsAndDevices;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;
using Xunit;

namespace Selsatia.Sollemex.Core.Ui.Tests
{
	/// <summary>
	/// The report and app tiles, the about box and the buildings and devices report through the classes
	/// CoreUiModuleRegistry registers (their registrations replayed), with Core's services mocked.
	/// </summary>
	public class CoreUiTests : ReplayedRegistrations
	{
		private readonly Mock<INavigationRequestPerformer> navigation = new Mock<INavigationRequestPerformer>();
		private readonly Mock<ICurrentProjectProvider> projectProvider = new Mock<ICurrentProjectProvider>();

		public CoreUiTests()
		{
			builder.RegisterInstance(navigation.Object);
			builder.RegisterInstance(projectProvider.Object);
		}

		[Fact]
		public void ReportTileOpensTheReportPreviewAndIsDisabledWithoutAnActiveModule()
		{
			builder.RegisterType<ReportTileViewModel>().As<IReportTileViewModel>().As<IQuickNavigationItemViewModel>().ExternallyOwned();
			var tile = Build(new Mock<ISystemSettingsService>()).Resolve<IReportTileViewModel>();

			Assert.False(tile.IsEnabled);
			tile.OpenCommand.Execute(null);
			navigation.Verify(n => n.PerformNavigation("ReportPreview", "MiddleRegion", null, false));
		}

		[Theory]
		[InlineData(@"C:\Apps\", 1, 0)]
		[InlineData(null, 0, 1)]
		public void SmartHomeAppTileStartsTheInstalledAppOrOffersItsInstallation(string installLocation, int starts, int installationDialogs)
		{
			var registry = new Mock<SmartHomeApp.IRegistry>();
			var process = new Mock<Contracts.IProcess>();
			var installation = new Mock<SmartHomeApp.ISmartHomeAppInstallationViewModel>();
			registry.Setup(r => r.GetValue(It.Is<string>(key => key.Contains("WOW6432Node")), "InstallLocation", null)).Returns(installLocation);
			// The three classes are internal to Core.Ui.
			builder.RegisterType(Internal("SmartHomeApp.SmartHomeAppTileViewModel")).As<SmartHomeApp.ISmartHomeAppTileViewModel>().As<IQuickNavigationItemViewModel>();
			builder.RegisterType(Internal("SmartHomeApp.SmartHomeAppService")).As<SmartHomeApp.ISmartHomeAppService>();
			builder.RegisterType(Internal("SmartHomeApp.SmartHomeAppRegistryService")).As<SmartHomeApp.ISmartHomeAppRegistryService>();
			var tile = Build(registry, process, installation).Resolve<SmartHomeApp.ISmartHomeAppTileViewModel>();

			tile.OpenCommand.Execute(null);

			process.Verify(p => p.Start(@"C:\Apps\Selsatia Smart Home.exe"), Times.Exactly(starts));
			installation.Verify(i => i.ShowDialog(), Times.Exactly(installationDialogs));
		}

		[Fact]
		public void AboutBoxDeletesEveryProjectAfterClosingTheOpenOneAndReturnsToTheProjectList()
		{
			var projects = new Mock<IWorkbenchProjectsService>();
			var versions = Mock.Of<IComponentVersions>(v => v.Obvobex == new Version(4, 2, 1, 77));
			var workbenchProject = Mock.Of<IProjectModel>(p => p.Id == new IdObject("http://localhost/projects/$7", "7"));
			projects.Setup(p => p.GetProjects()).Returns(new SelsatiaObservableCollection<IProjectModel>(new[] { workbenchProject }));
			builder.RegisterInstance(versions);
			builder.RegisterType<AboutBoxModel>().As<IAboutBoxModel>();
			builder.RegisterType<AboutBoxViewModel>().As<IAboutBoxViewModel>();
			var aboutBox = Build(projects).Resolve<IAboutBoxViewModel>();

			Assert.Equal("4.2.1", aboutBox.VersionString);
			aboutBox.DeleteDatabase.Execute(null);

			projectProvider.Verify(p => p.CloseProject());
			projects.Verify(p => p.DeleteProject("7"));
			navigation.Verify(n => n.PerformNavigation(ViewNames.UserProjects, "MiddleRegion", null, true));
		}

		[Fact]
		public void BuildingsAndDevicesReportListsTheFunctionsOfALocationByNameInAlternatingRows()
		{
			var location = Mock.Of<ILocationModel>();
			var light = Function("Light", DataAssignmentSelection.Channel);
			var blind = Function("Blind", DataAssignmentSelection.Datapoint);
			repository.Setup(r => r.GetAssociatedEntities<IFunctionModel>(location, QualifiedName.LocationsAndChannelViewsAssociation))
				.Returns(new SelsatiaObservableCollection<IFunctionModel>(new[] { light, blind }));
			var localizer = new Mock<IEntityLocalizerFactory>();
			localizer.Setup(l => l.Create(It.IsAny<IFunctionModel>(), It.IsAny<Action<string>>(), null)).Callback<IFunctionModel, Action<string>, Universal.Collections.IWeakEventListenerHost>((f, set, h) => set("Dimmer"));
			var trades = Mock.Of<ITradeService>(t => t.GetTradeOf(It.IsAny<IFunctionModel>()) == Mock.Of<ITradeModel>(m => m.EntityName == "Lighting"));
			var sources = new List<IGenericReportSource>();
			builder.RegisterType<FunctionGeneralReportService>().As<IFunctionGeneralReportService>();
			builder.RegisterType<FunctionReportService>().As<IFunctionReportService>();
			builder.RegisterType<FunctionTradeReportService>().As<IFunctionTradeReportService>();
			builder.RegisterType<FunctionAccessReportService>().As<IFunctionAccessReportService>();
			var reports = Build(localizer, new Mock<IParameterReportService>(), new Mock<IDualTecFunctionChannelReportService>(), new Mock<IFunctionService>(), new Mock<IFunctionChannelReportService>(),
				new Mock<IFunctionDatapointReportService>(), new Mock<Contracts.User.Service.IUserService>(), new Mock<IVisualizationElementsCollection>(), Mock.Get(trades));

			reports.Resolve<IFunctionReportService>().Add(location, false, sources);

			Assert.Equal(new[] { "Blind", "Light" }, sources.Select(s => s.Left[0].Value));
			Assert.Equal(new[] { true, false }, sources.Select(s => s.IsGrey));
			Assert.Equal("Dimmer", sources[0].Left[2].Value);
			Assert.Contains(sources[0].Right, row => row.Value2 == "Lighting");
			Assert.Null(sources[0].Right.Last().Value);

			Mock.Get(reports.Resolve<IFunctionDatapointReportService>()).Verify(s => s.Add(blind, sources[0].Right));
			Mock.Get(reports.Resolve<IFunctionChannelReportService>()).Verify(s => s.Add(light, sources[1].Right));
		}

		[Fact]
		public void BuildingsAndDevicesReportListsADeviceWithoutIpConfigurationAndAFunctionNoUserMayUse()
		{
			var location = Mock.Of<ILocationModel>();
			var gateway = Mock.Of<IPhysicalDeviceModel>(d => d.EntityName == "Gateway" && d.DeviceId == "D1" && d.ProductInformation == new ProductInfo("en", "Gateway", "4711"));
			repository.Setup(r => r.GetAssociatedEntities<IPhysicalDeviceModel>(location, QualifiedName.Devices))
				.Returns(new SelsatiaObservableCollection<IPhysicalDeviceModel>(new[] { gateway }));
			var light = Function("Light", DataAssignmentSelection.Channel);
			var guest = Mock.Of<IUserModel>(u => u.IsVisible && u.EntityName == "Guest");
			var functions = Mock.Of<IFunctionService>(f => f.IsAccessConfigurable(light) && f.GetAssociatedUsers(light) == new SelsatiaObservableCollection<IUserModel>());
			var users = Mock.Of<Contracts.User.Service.IUserService>(u => u.Users == new SelsatiaObservableCollection<IUserModel>(new[] { guest }) && u.IsVisuAccessConfigurable(guest));
			var packages = Mock.Of<IPackageDisplayInformationService>(p => p.GetDisplayInformation(It.IsAny<string>()) == Mock.Of<IPackageDisplayInformation>(i => i.Suffix == ""));
			var devices = new List<IGenericReportSource>();
			var access = new List<IReportValueDataSource>();
			builder.RegisterType<DeviceReportService>().As<IDeviceReportService>();
			builder.RegisterType<FunctionAccessReportService>().As<IFunctionAccessReportService>();
			var reports = Build(Mock.Get(functions), Mock.Get(users), Mock.Get(packages));

			reports.Resolve<IDeviceReportService>().Add(location, devices);
			reports.Resolve<IFunctionAccessReportService>().Add(light, access);

			Assert.Equal("Gateway", devices.Single().Left[0].Value);
			Assert.Equal(string.Empty, access.Last().Value2);
		}

		private static IFunctionModel Function(string name, DataAssignmentSelection assignment)
		{
			var function = new Mock<IFunctionModel>();
			function.Setup(f => f.EntityName).Returns(name);
			function.As<IChannelviewModel>().Setup(f => f.AssignmentSelection).Returns(assignment);
			return function.Object;
		}
	}
}
