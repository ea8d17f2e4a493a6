using System.Linq;
using System.Reflection;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Modules.AlarmSystem.Model;
using Selsatia.Sollemex.Modules.AlarmSystem.Parser;
using Selsatia.Sollemex.Modules.AlarmSystem.ViewModel;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;

namespace Selsatia.Sollemex.Modules.AlarmSystem.Tests
{
	/// <summary>
	/// The alarm entry of the project scope page on the configuration service that the host manager starts on this machine,
	/// through the real client, Core's registry and the registrations of AlarmSystemModuleRegistry (its Load names WPF views
	/// in the same method, which Mono can't compile: they are replayed).
	/// </summary>
	[Collection("ConfigurationService")]
	public class ProjectScopeTests
	{
		/// <summary>
		/// The entry's switch saves the alarm system settings and the alarm application setting, and the project opened again
		/// reads both back.
		/// </summary>
		[Fact]
		public void AlarmEntrySwitchedOnSavesTheAlarmSystemAndItsApplicationSetting()
		{
			Core.Ui.Tests.HostManagerOnThisMachine.Start("alarmscope");
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var projectId = ProjectOnTheService.Create(Build(settings.Object), settings.Object, withCore: true);
			var opened = Build(settings.Object);
			var entry = ProjectOnTheService.Entry<AlarmSystemSettingsViewModel>(opened.Resolve<IRepositoryFactory>(), ProjectOnTheService.Setting(opened, projectId, "AlarmSystemSettings"), "ProjectSettingModel");
			// As RefreshViewModelData sets it from the alarm system settings service (its observer needs WPF's weak events); the
			// applications it switches on with the system are Core.Ui's.
			typeof(AlarmSystemSettingsViewModel).GetProperty("SystemSettingsModel").SetValue(entry, SystemSettings(opened, projectId));
			typeof(AlarmSystemSettingsViewModel).GetField("applicationActivationService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(entry, Mock.Of<IApplicationActivationService>());
			Assert.False(entry.IsActive);

			entry.IsActive = true;
			entry.SaveIsActiveCommand.Execute(null);

			var reopened = Build(settings.Object);
			Assert.True(SystemSettings(reopened, projectId).IsActive);
			Assert.True(ProjectOnTheService.Setting(reopened, projectId, "AlarmSystemSettings").IsActive);
		}

		private static IAlarmSystemSettingsModel SystemSettings(IContainer container, string projectId) =>
			container.Resolve<IObjectCacheFacade>().GetModelCollection($"projects/${projectId}/projectparts").OfType<IAlarmSystemSettingsModel>().Single();

		/// <summary>
		/// The client and Core as the program registers them, the registry's settings and project part registrations, what
		/// its required entities make and the KNX project part Core's required entities make (as KnxDevicesModuleRegistry
		/// registers it); the services the shell and the other modules hand in that this path doesn't use are mocks.
		/// </summary>
		private static IContainer Build(ISettingsModel settings)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			ReplayedRegistrations.AlarmSystemAndKnxProjectPart(builder);
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}
