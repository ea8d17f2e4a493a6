using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Tests
{
	/// <summary>
	/// The alarm application's setting of the project scope page on the configuration service that the host manager starts on
	/// this machine, through the real client, Core's registry and the settings registrations of AlarmSystemModuleRegistry
	/// (its Load names WPF views in the same method, which Mono can't compile: they are replayed).
	/// </summary>
	public class ProjectScopeTests
	{
		/// <summary>
		/// The setting switched on and saved as the alarm entry's SaveChanges saves it, and the project opened again reads it
		/// back. (The entry's HandleIsActiveChanged saves the alarm system settings in the same batch, which can't be written
		/// here: their template, AlarmSystemProjectPartTemplate.xml, is not in the sources.)
		/// </summary>
		[Fact]
		public void AlarmSettingSwitchedOnIsReadBackFromTheProjectSettings()
		{
			Core.Ui.Tests.HostManagerOnThisMachine.Start("alarmscope");
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var projectId = ProjectOnTheService.Create(Build(settings.Object), settings.Object, "AlarmSystemSettings");
			var opened = Build(settings.Object);
			var setting = (IAlarmApplicationSettingsModel)ProjectOnTheService.Setting(opened, projectId, "AlarmSystemSettings");
			Assert.False(setting.IsActive);

			setting.IsActive = true;
			using (var repository = opened.Resolve<IRepositoryFactory>().CreateRepository())
			{
				repository.Update(setting);
				repository.SaveChanges("ChangeLogProjectScopeChanged");
			}

			Assert.True(ProjectOnTheService.Setting(Build(settings.Object), projectId, "AlarmSystemSettings").IsActive);
		}

		/// <summary>
		/// The client and Core as the program registers them and the registry's settings model factory and parser; the
		/// services the shell and the other modules hand in that this path doesn't use are mocks.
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
			builder.RegisterType<AlarmApplicationSettingsModelFactory>().As<IApplicationSettingsModelFactory<IAlarmApplicationSettingsModel>>();
			builder.RegisterType<ApplicationSettingsEntityParser<IAlarmApplicationSettingsModel>>().WithParameter("settingsId", "AlarmSystemSettings").As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectSetting)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(AlarmProjectSettingModel)));
			// The parser of Core's settings model (which the project's creation makes), as the logic editor's registry registers it.
			builder.RegisterType<ApplicationSettingsEntityParser<IApplicationSettingsModel>>().WithParameter("settingsId", "LogicEditorSettings").As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectSetting)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(ProjectSettingModel)));
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}
