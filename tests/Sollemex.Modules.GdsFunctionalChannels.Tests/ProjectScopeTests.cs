using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Tests
{
	/// <summary>
	/// The timer application's entry of the project scope page on the configuration service that the host manager starts on
	/// this machine, through the real client, Core's registry and what GdsFunctionalChannelsRegistry registers for the
	/// project scope (its Load names WPF views: the registrations are replayed).
	/// </summary>
	public class ProjectScopeTests
	{
		[Fact]
		public void TimerEntrySwitchedOnIsSavedIntoTheProjectSettings()
		{
			Core.Ui.Tests.HostManagerOnThisMachine.Start("timerscope");
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var container = Build(settings.Object);
			var projectId = ProjectOnTheService.Create(container, settings.Object);
			var entry = ProjectOnTheService.Entry<TimerApplicationSettingsViewModel>(container.Resolve<IRepositoryFactory>(), ProjectOnTheService.Setting(container, projectId, "TimerSettings"));
			Assert.False(entry.IsActive);

			entry.IsActive = true;
			entry.SaveIsActiveCommand.Execute(null);

			Assert.True(ProjectOnTheService.Setting(Build(settings.Object), projectId, "TimerSettings").IsActive);
		}

		/// <summary>
		/// The client and Core as the program registers them, the registry's project scope group and its required entities;
		/// the services the shell and the other modules hand in that this path doesn't use are mocks.
		/// </summary>
		private static IContainer Build(ISettingsModel settings)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new GdsFunctionalChannelsRegistry(), "RegisterProjectScope");
			builder.RegisterType<GdsFunctionalChannelRequiredEntities>().As<IModuleRequiredEntities>();
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}
