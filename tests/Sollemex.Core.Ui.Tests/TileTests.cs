using System.Collections.Generic;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Ui.Interfaces.Service;
using Selsatia.Sollemex.Core.Ui.Project;
using Selsatia.Sollemex.Core.Ui.Service;
using Selsatia.Sollemex.Core.Ui.User;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Types;
using Xunit;

namespace Selsatia.Sollemex.Core.Ui.Tests
{
	/// <summary>
	/// The project settings and user tiles through Core's registry (dependencies of the systems, application
	/// settings, project navigation) and the tiles' registrations in CoreUiModuleRegistry, replayed. The data point and remote
	/// access tiles watch their project and settings through WPF's PropertyChangedEventManager, which Mono leaves unimplemented.
	/// </summary>
	public class TileTests
	{
		private readonly Mock<ICurrentProjectProvider> projectProvider = new Mock<ICurrentProjectProvider>();
		private readonly Mock<INavigationRequestPerformer> navigation = new Mock<INavigationRequestPerformer>();
		private readonly Mock<IRepository> repository = new Mock<IRepository>();
		private readonly IIdObject projectId = new IdObject("http://localhost/projects/$7", "7");

		private IContainer Build()
		{
			var builder = new ContainerBuilder();
			builder.RegisterModule<CoreModuleRegistry>();
			builder.RegisterType<ProjectSettingsTileViewModel>().As<IProjectSettingsTileViewModel>().As<IQuickNavigationItemViewModel>();
			builder.RegisterType<ProjectSettingsVisibilityProvider>().As<IProjectSettingsVisibilityProvider>();
			builder.RegisterType<UserTileViewModel>().As<IUserTileViewModel>().As<IQuickNavigationItemViewModel>();
			projectProvider.Setup(p => p.GetCurrentProjectId()).Returns(projectId);
			builder.RegisterInstance(projectProvider.Object);
			builder.RegisterInstance(navigation.Object);
			builder.RegisterInstance(Mock.Of<IRepositoryFactory>(f => f.CreateRepository(null) == repository.Object));
			builder.RegisterInstance(Mock.Of<INavigationHistory>());
			builder.RegisterInstance(Mock.Of<IAssistantNavigator>());
			builder.RegisterInstance(Mock.Of<IKnxTileNavigator>());
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}

		/// <summary>
		/// The tile opens the project's settings on the project scope tab where the project type has systems to select (the
		/// dependencies list them for SyriTro projects), else on the next tab.
		/// </summary>
		[Theory]
		[InlineData(true, "0")]
		[InlineData(false, "1")]
		public void ProjectSettingsTileOpensTheScopeTabOnlyWhereTheProjectHasSystemsToSelect(bool syriTro, string tab)
		{
			projectProvider.Setup(p => p.GetCurrentOpenedProject()).Returns(Mock.Of<IProjectModel>(m => m.SyriTro == syriTro));
			projectProvider.Setup(p => p.GetSystemsSettings()).Returns(new[] { Mock.Of<ISystemSettingsModel>(s => s.SystemType == SystemTypeEnum.Knx && s.IsActive) });

			Build().Resolve<IProjectSettingsTileViewModel>().OpenCommand.Execute(null);

			navigation.Verify(n => n.PerformNavigation("ProjectMasterData", "MiddleRegion", projectId, true));
			navigation.Verify(n => n.PerformNavigationWithParameters("ProjectMasterData", "MiddleRegion", projectId, false,
				It.Is<IDictionary<string, string>>(p => p["SelectedTab"] == tab)));
		}

		/// <summary>
		/// Without an active alarm system or visualization the user tile is disabled; it opens the general user list. Each
		/// application setting it reads is watched through WPF's weak event manager: here the project holds none.
		/// </summary>
		[Fact]
		public void UserTileOpensTheGeneralUserListAndIsDisabledWithoutAnActiveApplication()
		{
			var project = Mock.Of<IProjectModel>();
			projectProvider.Setup(p => p.GetCurrentOpenedProject()).Returns(project);
			repository.Setup(r => r.GetChildCollection<IApplicationSettingsModel>(project, QualifiedName.ProjectSettings))
				.Returns(new SelsatiaObservableCollection<IApplicationSettingsModel>());
			var tile = Build().Resolve<IUserTileViewModel>();

			Assert.False(tile.IsEnabled);
			tile.OpenCommand.Execute(null);
			navigation.Verify(n => n.PerformNavigationWithParameters(ViewNames.UserAdministrationView, "MiddleRegion", null, false,
				It.Is<IDictionary<string, string>>(p => p["context"] == NavigationContextTags.GeneralUsers)));
		}
	}
}
