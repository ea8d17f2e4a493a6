using System;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using Moq;
using Selsatia.Service.HostManager;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
using Selsatia.Sollemex.Core.Contracts.Dialogs;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.Ui.Dialogs;
using Selsatia.Sollemex.Core.Ui.Interfaces.Service;
using Selsatia.Sollemex.Core.Ui.Project;
using Selsatia.Sollemex.Core.Ui.Service;
using Selsatia.Sollemex.Core.Ui.ViewModel;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Types;
using Xunit;
using IGeneralProjectSettingsViewModel = Selsatia.Sollemex.Core.Ui.Project.IGeneralProjectSettingsViewModel;

// These tests and the dialog tests read and write the program's settings (Universal's Settings.Default), whose first
// load is not safe between threads: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selsatia.Sollemex.Core.Ui.Tests
{
	/// <summary>
	/// The projects and project settings jobs against the configuration service that the host
	/// manager starts on this machine, through Core's registry and the classes CoreUiModuleRegistry registers (replayed:
	/// its Load names WPF views). The view controller, the dialog service and the project tile name WPF types in their
	/// members, which neither Mono nor a proxy of them can load: they are handed in as null.
	/// </summary>
	public class ProjectTests
	{
		private static readonly Lazy<ServiceManagerConfiguration> HostManager = new Lazy<ServiceManagerConfiguration>(() => HostManagerOnThisMachine.Start("coreui"));

		[Fact]
		public void NewProjectIsCreatedOnTheServiceWithItsPasswordAndListedForTheUser()
		{
			var create = Build().Resolve<CreateNewProjectViewModel>(TypedParameter.From<IViewController>(null), TypedParameter.From<Func<IProjectModel, IProjectViewModel>>(model => null));
			create.NewProjectName = " ";
			Assert.False(create.CreateProjectCommand.CanExecute(null));
			create.NewProjectName = "Villa";
			create.NewEnteredPassword = "secret";
			create.PasswordConsistent = true;
			create.CreateProjectCommand.Execute(null);

			// A program started afterwards lists it from the host manager, with the password stored as a hash.
			var container = Build();
			var project = container.Resolve<IWorkbenchProjectsService>().GetProjects().Single(p => p.EntityName == "Villa");
			Assert.NotEqual("secret", project.Password);
			Assert.True(container.Resolve<IProjectPasswordService>().HasPassword(project));
		}

		/// <summary>
		/// The general settings save the coordinates and the time zone into the project's own service; coordinates out of
		/// range or not in "latitude, longitude" form are refused.
		/// </summary>
		[Fact]
		public void GeneralSettingsSaveCoordinatesAndTimeZoneIntoTheProject()
		{
			var container = Build();
			var project = container.Resolve<IProjectOperations>().Create("Harbour");
			var settings = container.Resolve<IGeneralProjectSettingsViewModel>(TypedParameter.From(Mock.Of<ICurrentProjectProvider>(p => p.GetCurrentOpenedProject() == project)));

			foreach (var invalid in new[] { "91, 8.5", "47.3, 181", "47.3 8.5", "north", "47x3769, 8.5417" })
			{
				settings.DecimalDegrees = invalid;
				Assert.False(settings.SaveDecimalDegreesCommand.CanExecute(null));
			}

			settings.DecimalDegrees = "47.3769, -8.5417";
			settings.SaveDecimalDegreesCommand.Execute(null);
			settings.SelectedTimeZone = container.Resolve<ITimeZoneProvider>().AllTimeZones.First(zone => zone.TimeZoneId != project.TimeZoneId);
			settings.SaveGeographicInformationCommand.Execute(null);

			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				var stored = repository.GetById<IProjectModel>(project.Id);
				Assert.Equal(new[] { "47.3769", "-8.5417" }, new[] { stored.Latitude, stored.Longitude });
				Assert.Equal(settings.SelectedTimeZone.TimeZoneId, stored.TimeZoneId);
			}
		}

		/// <summary>
		/// The time configuration saves the update interval into the project, unless its validation refuses it.
		/// </summary>
		[Fact]
		public void GeneralSettingsSaveTheUpdateIntervalWithTheTimeConfiguration()
		{
			var container = Build();
			var project = container.Resolve<IProjectOperations>().Create("Pier");
			var settings = (GeneralProjectSettingsViewModel)container.Resolve<IGeneralProjectSettingsViewModel>(TypedParameter.From(Mock.Of<ICurrentProjectProvider>(p => p.GetCurrentOpenedProject() == project)));

			settings.UpdateInterval = 30;
			settings.UpdateDateTimeConfigurationCommand.Execute(null);
			settings.UpdateInterval = 0;
			settings.UpdateDateTimeConfigurationCommand.Execute(null);

			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				Assert.Equal(30, repository.GetById<IProjectModel>(project.Id).UpdateInterval);
			}
		}

		/// <summary>
		/// The change log page lists what the settings pages saved: the service's keyed entry, read back by Core's change log
		/// parsers and worded by its creator. ChangeLogModelCollectionProvider's repository collection would raise its change
		/// through SelsatiaObservableCollection, which names ListCollectionView: the entries are read from the client's cache.
		/// </summary>
		[Fact]
		public void ChangeLogListsTheSavedSettingsInWords()
		{
			var container = Build();
			var project = container.Resolve<IProjectOperations>().Create("Dock");
			var settings = container.Resolve<IGeneralProjectSettingsViewModel>(TypedParameter.From(Mock.Of<ICurrentProjectProvider>(p => p.GetCurrentOpenedProject() == project)));
			settings.DecimalDegrees = "47.3769, 8.5417";
			settings.SaveDecimalDegreesCommand.Execute(null);

			var entry = container.Resolve<IObjectCacheFacade>().GetModelCollection<IChangeLogItemModel>(IdObject.GetChildCollectionUri(project.Id.UriString, QualifiedNames.Associations.HasChanges)).Single();
			Assert.Equal(Resources.Resources.ChangedGeographicInformation, container.Resolve<Universal.Interfaces.IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel>>().Create(entry).Message);
		}

		/// <summary>
		/// The password page opens the project's password dialog (ChangePasswordSet) to change the password, which the
		/// dialog checks against the hash the service holds. Changing it (ChangePasswordAsync) sets WPF's wait cursor.
		/// </summary>
		[Fact]
		public void PasswordPageOpensTheDialogThatChangesThePassword()
		{
			var container = Build();
			var project = container.Resolve<IProjectOperations>().Create("Quay", password: "old");
			var dialog = (ProjectPasswordEnterDialogViewModel)container.Resolve<IProjectPasswordEnterDialogViewModel>(TypedParameter.From(project),
				TypedParameter.From(PasswordDialogConfiguration.ChangePasswordSet), TypedParameter.From<IDialogService>(null));
			Assert.Equal("ChangePasswordState", dialog.StartState);

			var wrong = 0;
			dialog.PasswordWrongEvent += (sender, args) => wrong++;
			dialog.EnteredPassword = "new";
			dialog.TryAuthorizeAsync();
			Assert.Equal(1, wrong);
			Assert.True(container.Resolve<IProjectPasswordService>().VerifyProjectPassword(project, "old"));
		}

		/// <summary>
		/// The user list's weekday check boxes (two-way on the selected user's HasMondayAccess … HasSundayAccess) save the
		/// user's access days into the project: a program started afterwards reads them from the service. The user's role
		/// list entries observe through WPF's weak event manager: they are mocks.
		/// </summary>
		[Fact]
		public void UserListSavesTheUsersWeekdayAccessIntoTheProject()
		{
			IProjectModel project = null;
			var opened = Mock.Of<ICurrentProjectProvider>();
			Mock.Get(opened).Setup(p => p.GetCurrentOpenedProject()).Returns(() => project);
			var container = Build(builder =>
			{
				// CoreUiModuleRegistry's user types.
				builder.RegisterType<Ui.User.ViewModel.UserViewModel>().As<Contracts.User.ViewModel.IUserViewModel>().ExternallyOwned();
				builder.RegisterType<Ui.User.UserPasswordEnterDialogViewModel>().As<Ui.User.IUserPasswordEnterDialogViewModel>();
				builder.RegisterType(typeof(Ui.User.ISetupInstallerRemoteAccessDialogViewModel).Assembly.GetType("Selsatia.Sollemex.Core.Ui.User.SetupInstallerRemoteAccessDialogViewModel", true))
					.As<Ui.User.ISetupInstallerRemoteAccessDialogViewModel>();
				builder.RegisterInstance<Func<Contracts.User.Model.IUserGroupModel, Contracts.User.ViewModel.IUserViewModel, Contracts.User.ViewModel.IUserGroupViewModel>>(
					(group, user) => Mock.Of<Contracts.User.ViewModel.IUserGroupViewModel>());
				builder.RegisterInstance(opened);
				foreach (var mock in new Mock[] { new Mock<Contracts.Parameter.IGenericParameterViewModelFactory>(),
					new Mock<Contracts.Package.ILocalizationService>(), new Mock<IFocusSelectionBuffer>(), new Mock<Modules.Visualization.Contracts.Service.IFunctionService>() })
				{
					builder.RegisterInstance(mock.Object).As(mock.GetType().GetGenericArguments()[0]);
				}
			});
			project = container.Resolve<IProjectOperations>().Create("Loft");
			var user = container.Resolve<Contracts.User.Service.IUserService>().Users.First();
			// As the user list makes it (Func<IUserModel, IUserViewModel>); its view configuration names WPF's Visibility.
			var entry = container.Resolve<Contracts.User.ViewModel.IUserViewModel>(TypedParameter.From(user), TypedParameter.From<Contracts.User.ViewModel.IUserViewConfiguration>(null));

			// A new user has access on every day.
			entry.HasTuesdayAccess = false;
			entry.HasSundayAccess = false;

			// Its settings point at the project's service, as the open project left them.
			using (var repository = Build(builder => builder.RegisterInstance(container.Resolve<ISettingsModel>())).Resolve<IRepositoryFactory>().CreateRepository())
			{
				Assert.Equal(new[] { true, false, true, true, true, true, false }, repository.GetById<Contracts.User.Model.IUserModel>(user.Id).WeekDaysAccess);
			}
		}

		/// <summary>
		/// A new project gets its scopes from Core's system dependencies: remote access (Sda) is switched on for the project
		/// and every system setting, each application that has settings once (DeviceStack, which two systems ask for, has
		/// none), all in one save.
		/// </summary>
		[Fact]
		public void NewProjectSwitchesOnItsSystemsRemoteAccessAndApplicationsInOneSave()
		{
			var project = new Mock<IProjectModel>();
			var settings = new Mock<ISystemSettingsModel>();
			var applications = new Mock<IApplicationSettingsRepository<IApplicationSettingsModel>>();
			var repository = new Mock<IRepository>();
			applications.Setup(a => a.Get(project.Object, repository.Object, It.IsAny<string>())).Returns(() => Mock.Of<IApplicationSettingsModel>());
			var container = Build(builder =>
			{
				builder.RegisterInstance(Mock.Of<ICurrentProjectProvider>(p => p.GetSystemSettingsByType(It.IsAny<SystemTypeEnum>()) == settings.Object));
				builder.RegisterInstance(Mock.Of<IRepositoryFactory>(f => f.CreateRepository() == repository.Object));
				builder.RegisterInstance(applications.Object);
			});

			container.Resolve<IProjectScopeService>().EnableProjectScopes(ProjectType.Dcs, project.Object);

			project.VerifySet(p => p.IsRemoteAccessActive = true);
			settings.VerifySet(s => s.IsActive = true);
			applications.Verify(a => a.Get(project.Object, repository.Object, "SecureDeviceAccessSettings"), Times.Once());
			applications.Verify(a => a.Get(project.Object, repository.Object, It.IsAny<string>()), Times.Exactly(7));
			repository.Verify(r => r.SaveChanges(), Times.Once());
		}

		/// <summary>
		/// The old-projects dialog asks the host manager whether the standard database of an older version holds projects,
		/// unless the user chose not to be asked again. Showing it goes through WPF's dispatcher (Dispatch.Action names
		/// System.Windows.Application), which Mono lacks.
		/// </summary>
		[Fact]
		public async Task OldProjectsDialogShowsWhenTheOldDatabaseHoldsProjectsUnlessTheUserOptedOut()
		{
			await Show(expectDialog: false);
			using (var connection = new SQLiteConnection($"Data Source=\"{Path.Combine(HostManager.Value.DatabaseRootPath, "service.configuration.db")}\";Version=3;"))
			using (var command = connection.CreateCommand())
			{
				connection.Open();
				// The standard database an older version left, holding one project.
				command.CommandText = "CREATE TABLE IF NOT EXISTS main (id TEXT, collectionuid TEXT); INSERT INTO main (id, collectionuid) VALUES ('old1', 'p')";
				command.ExecuteNonQuery();
			}

			await Show(expectDialog: true);
			var optOut = (OldProjectsDialogViewModel)Build().Resolve<IOldProjectsDialogViewModel>(TypedParameter.From<IDialogService>(null));
			optOut.DoNotShowAgain = true;
			optOut.ShowAgainChanged();
			await Show(expectDialog: false);
			Universal.Properties.Settings.Default[OldProjectsDialogViewModel.DoNotShowOldProjectsDialogSetting] = false;
		}

		private async Task Show(bool expectDialog)
		{
			var dialog = Build().Resolve<IOldProjectsDialogViewModel>(TypedParameter.From<IDialogService>(null));
			((IStartable)dialog).Start();
			var show = ((OldProjectsDialogViewModel)dialog).ShowIfNecessary();
			if (expectDialog)
			{
				Assert.Contains("PresentationFramework", (await Assert.ThrowsAsync<FileNotFoundException>(() => show)).Message);
			}
			else
			{
				await show;
			}
		}

		/// <summary>
		/// Core's registrations with the configuration service's client, and the classes of CoreUiModuleRegistry these jobs
		/// use, as it registers them.
		/// </summary>
		private static IContainer Build(Action<ContainerBuilder> services = null)
		{
			HostManager.Value.ToString();
			var builder = new ContainerBuilder();
			builder.RegisterModule<ConfigurationServiceClientModuleRegistry>();
			builder.RegisterModule<CoreModuleRegistry>();
			builder.RegisterType<CreateNewProjectViewModel>();
			builder.RegisterType<ProjectScopeService>().As<IProjectScopeService>();
			builder.RegisterType<GeneralProjectSettingsViewModel>().As<IGeneralProjectSettingsViewModel>();
			builder.RegisterType<ProjectPasswordEnterDialogViewModel>().As<IProjectPasswordEnterDialogViewModel>();
			builder.RegisterType<OldProjectsDialogViewModel>().As<IOldProjectsDialogViewModel>().As<IStartable>().SingleInstance();

			// What the program's bootstrapper (019 BootstrapperBase) and shell register; WPF's weak event manager is left out.
			builder.RegisterType<Prism.Events.EventAggregator>().As<Prism.Events.IEventAggregator>().SingleInstance();
			builder.RegisterType<PropertyObserverFactory>().As<IPropertyObserverFactory>().SingleInstance();
			builder.RegisterInstance(Mock.Of<IWeakPropertyChangedEventManagerProvider>());
			var settings = new Mock<ISettingsModel>();
			settings.SetupAllProperties();
			settings.Setup(s => s.ServiceUris).Returns(new SelsatiaObservableCollection<string>());
			settings.Object.UserName = "test";
			builder.RegisterInstance(settings.Object);
			builder.RegisterInstance(Mock.Of<IApplicationSettings>(s => s.IgnoreProxyForDeviceCommunication));
			builder.RegisterInstance(Mock.Of<IComponentVersions>(v => v.Obvobex == new Version(4, 4) && v.DataModel == Universal.Version.ComponentVersions.DataModel));

			// The KNX project part that Core's required entities create, as KnxDevicesModuleRegistry (031) registers it.
			builder.RegisterType<KnxProjectPartModel>().As<IKnxSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			builder.RegisterType<KnxProjectPartModelParser>().As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Category, Universal.Types.EntityType.ProjectPart).For(s => s.Model, typeof(KnxProjectPartModel)));

			// What the commissioning module (044) registers, and what needs WPF: Core's device list and closing a project,
			// which resets the views. No device is in these projects and none is open.
			Core.Project.Tests.AbsentServices.Replace(builder, typeof(Contracts.Commissioning.IBinaryFileCryptographyService), typeof(Contracts.Commissioning.ISnapshotPersistenceService),
				typeof(IViewController).Assembly.GetType("Selsatia.Sollemex.Core.Contracts.Commissioning.ICommissioningCryptoService", true),
				typeof(Contracts.Device.IDevicesCollectionProvider), typeof(ICloseProjectOperation));
			services?.Invoke(builder);
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}
