using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.Visualization.ViewModels;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;

namespace Selsatia.Sollemex.Modules.Visualization.Tests
{
	/// <summary>
	/// The visualization's entry of the project scope page on the configuration service that the host manager starts on this
	/// machine, through the real client, Core's registry and what VisualizationModuleRegistry registers for the project scope
	/// (RegisterProjectScope also registers a WPF view: it runs without that registration).
	/// </summary>
	public class ProjectScopeTests
	{
		/// <summary>
		/// The host manager on this machine, started once for the tests of this assembly that use it (it registers its types
		/// once per process).
		/// </summary>
		internal static readonly System.Lazy<Selsatia.Service.HostManager.ServiceManagerConfiguration> HostManager =
			new System.Lazy<Selsatia.Service.HostManager.ServiceManagerConfiguration>(() => Core.Ui.Tests.HostManagerOnThisMachine.Start("visu"));

		/// <summary>
		/// The entry saves its switch into the project's settings, and the project opened again reads it back.
		/// </summary>
		[Fact]
		public void VisualizationEntrySwitchedOnIsSavedIntoTheProjectSettings()
		{
			HostManager.Value.ToString();
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var projectId = ProjectOnTheService.Create(Build(settings.Object), settings.Object, "VisualizationSettings");
			var opened = Build(settings.Object);
			var entry = ProjectOnTheService.Entry<VisualizationSettingsViewModel>(opened.Resolve<IRepositoryFactory>(), ProjectOnTheService.Setting(opened, projectId, "VisualizationSettings"), "ProjectSettingModel");
			Assert.False(entry.IsActive);

			entry.IsActive = true;
			entry.SaveIsActiveCommand.Execute(null);

			Assert.True(ProjectOnTheService.Setting(Build(settings.Object), projectId, "VisualizationSettings").IsActive);
		}

		/// <summary>
		/// The client and Core as the program registers them and the registry's project scope group; the services the shell
		/// and the other modules hand in that this path doesn't use are mocks.
		/// </summary>
		private static IContainer Build(ISettingsModel settings)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new VisualizationModuleRegistry(), "RegisterProjectScope");
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}
