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
			var builder = new ContainerBuilder();
			builder.RegisterModule<ConfigurationServiceClientModuleRegistry>();
			builder.RegisterModule<CoreModuleRegistry>();
			builder.RegisterType<Prism.Events.EventAggregator>().As<Prism.Events.IEventAggregator>().SingleInstance();
			builder.RegisterInstance(settings);
			builder.RegisterInstance(Mock.Of<Universal.IApplicationSettings>());
			builder.RegisterInstance(Mock.Of<ICurrentProjectProvider>());
			builder.RegisterInstance(Mock.Of<IAsyncResultNotifier>());
			RegistryWithoutViews.RegisterModuleWithoutViews(builder, new GdsFunctionalChannelsRegistry(), "RegisterProjectScope");
			builder.RegisterType<GdsFunctionalChannelRequiredEntities>().As<IModuleRequiredEntities>();
			// The parser of Core's settings model (which the required entities create), as the logic editor's registry registers it.
			builder.RegisterType<ApplicationSettingsEntityParser<IApplicationSettingsModel>>().WithParameter("settingsId", "LogicEditorSettings").As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectSetting)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(ProjectSettingModel)));
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}
