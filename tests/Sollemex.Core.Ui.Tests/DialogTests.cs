using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
using Selsatia.Sollemex.Core.Ui.Common;
using Selsatia.Sollemex.Core.Ui.Components.Slots;
using Selsatia.Sollemex.Core.Ui.Firmware;
using Selsatia.Sollemex.Core.Ui.Interfaces.Common;
using Selsatia.Sollemex.Core.Ui.Releases;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Xunit;
using IProgress = Selsatia.Sollemex.Universal.Interfaces.Progress.IProgress;
using UniversalSettings = Selsatia.Sollemex.Universal.Properties.Settings;

namespace Selsatia.Sollemex.Core.Ui.Tests
{
	/// <summary>
	/// The slot table and the dialogs through the classes CoreUiModuleRegistry registers (their
	/// registrations replayed, Core's services mocked). Not run here: the slot table host and row view models, the
	/// released-updates list service, the device-feature licensing dialog view model and the assistant user step,
	/// which watch their models with WPF's weak event managers or name ListCollectionView (Mono lacks both).
	/// </summary>
	public class DialogTests : ReplayedRegistrations
	{
		[Theory]
		[InlineData("Inputs", "Slots", "Input 1", "7", true, "Inputs", "Input 1", "7")]
		[InlineData(" ", "Slots", null, "", false, "Slots", "Slot", "Slot")]
		[InlineData(null, "", "", null, false, "Own", "Slot", "Slot")]
		public async Task SlotItemTakesItsNamesFromTheLocalizedSlotAndIsShownOnlyWithTheChannelOfItsOperation(string localizedGroup, string slotsName,
			string localizedName, string sortId, bool hasChannel, string group, string name, string sortValue)
		{
			var host = new Mock<IComponentModelBase>();
			var slot = Mock.Of<ISlotModelBase>(s => s.Id == "s1" && s.Name == "Slot" && s.GroupName == "Own" && s.SortId == sortId);
			var slots = new[]
			{
				Mock.Of<IPackageSlotModelBase>(s => s.Id == "s2" && s.Name == "Other" && s.GroupName == "Others"),
				Mock.Of<IPackageSlotModelBase>(s => s.Id == "s1" && s.Name == localizedName && s.GroupName == localizedGroup),
			};
			var definitions = new Mock<IPackageSlotsDefinitionsModel>();
			definitions.Setup(d => d.SlotsName).Returns(slotsName);
			definitions.Setup(d => d.FindSlots(It.IsAny<Predicate<IPackageSlotModelBase>>())).Returns((Predicate<IPackageSlotModelBase> match) => slots.Where(s => match(s)));
			var localization = new Mock<ILocalizationService>();
			localization.Setup(l => l.GetPackageComponentModelAsync(host.Object)).ReturnsAsync(Mock.Of<IPackageComponentModel>(p => p.SlotsDefinitions == definitions.Object));
			var connections = new Mock<ISlotConnectionService>();
			connections.Setup(c => c.GetSelectedOperationId<ISlotHostModel>(host.Object, slot)).Returns("op");
			connections.Setup(c => c.GetChannelOfSelectedId<ISlotHostModel>(host.Object, "op", null)).Returns(hasChannel ? Mock.Of<Contracts.IChannelModel>() : null);
			builder.RegisterType<SlotTableViewModelFactory>().As<ISlotTableViewModelFactory>().SingleInstance();
			builder.RegisterType<SlotTableItemViewModel>().As<ISlotTableItemViewModel>().ExternallyOwned();
			builder.RegisterType<SlotTableOperationItemViewModel>().As<ISlotTableOperationItemViewModel>();
			builder.RegisterType<SlotListItemViewModel>().As<ISlotListItemViewModel>();
			builder.RegisterType<ChannelListItemViewModel>().As<IChannelListItemViewModel>();
			var factory = Build(localization, connections, new Mock<ICombinedParameterViewModelFactory>()).Resolve<ISlotTableViewModelFactory>();

			var item = factory.CreateSlotListItem(host.Object, slot);
			await (SlotItemViewModel)item;

			Assert.Equal(new[] { group, name, sortValue }, new[] { item.GroupName, item.Name, item.SortableValue });
			Assert.Equal(hasChannel, item.IsVisible);
		}

		[Fact]
		public void SettingsDialogOpensWithTheProgramsSettingsAndOffersARestartOnlyWhenTheLanguageChanges()
		{
			// The view controller names WPF types, which Mono lacks, so it is not mocked: asking for it shows the restart dialog.
			var restartDialogs = 0;
			builder.RegisterInstance(new Lazy<Contracts.IViewController>(() => throw new InvalidOperationException($"Restart dialog {++restartDialogs}"), LazyThreadSafetyMode.PublicationOnly));
			var satellites = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "de");
			Directory.CreateDirectory(satellites);
			File.WriteAllBytes(Path.Combine(satellites, "Sollemex.Resources.resources.dll"), new byte[0]);
			var language = UniversalSettings.Default.CurrentLanguage;
			builder.RegisterType<SettingsViewModel>().As<ISettingsViewModel>();
			try
			{
				// The program's settings model (Fundament's) holds no list of service addresses.
				var settings = Build(new Mock<ISettingsModel>()).Resolve<ISettingsViewModel>();

				settings.CurrentLanguageIndex = settings.Languages.Count;
				Assert.Throws<InvalidOperationException>(() => settings.CurrentLanguageIndex = settings.Languages.IndexOf("de"));
				settings.CurrentLanguageIndex = settings.Languages.IndexOf("de");

				Assert.Empty(settings.ServiceUris);
				Assert.Equal("de", UniversalSettings.Default.CurrentLanguage);
				Assert.Equal(1, restartDialogs);
			}
			finally
			{
				UniversalSettings.Default.CurrentLanguage = language;
				UniversalSettings.Default.Save();
				Directory.Delete(satellites, true);
			}
		}

		[Fact]
		public void LogFilesDialogOffersNoExportWithoutTodaysLog()
		{
			// The dialog creates its view model itself; the log folder is Windows' common application data.
			var logFiles = new LogfilesDialogViewModel();

			Assert.Null(logFiles.LogFileContent);
			Assert.False(logFiles.ExportLogfileCommand.CanExecute(null));
		}

		[Theory]
		[InlineData(true, false, InfoMessageEventLevel.Success)]
		[InlineData(false, false, InfoMessageEventLevel.Error)]
		[InlineData(false, true, InfoMessageEventLevel.Error)]
		public void ReleasedUpdateShowsTheFeedsPackageAndReportsTheOutcomeOfItsDownload(bool downloaded, bool fails, InfoMessageEventLevel level)
		{
			var package = Mock.Of<IDownloadablePackage>(p => p.Name == "Hub" && p.Variation == "EU" && p.FirmwareVersion == new Version(2, 1, 3, 9));
			var downloads = new Mock<IDownloadPackageService>();
			var download = downloads.Setup(d => d.GetPackage(package, CancellationToken.None, It.IsAny<IProgress>()));
			if (fails)
			{
				download.ThrowsAsync(new IOException());
			}
			else
			{
				download.ReturnsAsync(downloaded ? Mock.Of<IPackageDeviceModel>() : null);
			}

			var notifier = new Mock<IAsyncResultNotifier>();
			builder.RegisterType<ReleasedUpdateItemViewModel>().As<IReleasedUpdateItemViewModel>();
			builder.RegisterType<ReleasedUpdateItemViewModelFactory>().As<IReleasedUpdateItemViewModelFactory>();
			var factory = Build(downloads, notifier, new Mock<IReleaseNoteService>(), new Mock<IProcess>(), new Mock<IProgress>()).Resolve<IReleasedUpdateItemViewModelFactory>();

			var update = factory.Create(package);
			update.RunDownloadCommand.Execute(null);

			Assert.Equal(new[] { "Hub", "(EU)", "2.1.3" }, new[] { update.Name, update.VariationName, update.DisplayVersion });
			notifier.Verify(n => n.Notify(It.IsAny<string>(), level));
			Assert.False(((ReleasedUpdateItemViewModel)update).DownloadRunning);
		}

		[Fact]
		public async Task FirmwareProjectUpdateRunsAgainAfterARunThatFailed()
		{
			var package = Mock.Of<IPackageInformation>(p => p.PackageId == "Hub-2.1.3.9-10" && p.Name == "Hub" && p.FirmwareVersion == new Version(2, 1, 3, 9));
			var update = Mock.Of<IFirmwareProjectUpdateItem>(u => u.Package == package && u.Progress == Mock.Of<IProgress>());
			var localPackages = new Mock<ILocatableDevicePackageCollection>();
			// The local packages cannot be read in the first run; in the second the package is there.
			localPackages.SetupSequence(l => l.InitializeAsync()).ThrowsAsync(new IOException()).Returns(Task.CompletedTask);
			localPackages.Setup(l => l["Hub-2.1.3.9-10"]).Returns(Mock.Of<IPackageDeviceModel>());
			var devices = Mock.Of<IDevicesCollectionProvider>(d => d.GetAllPhysicalDevices() == new SelsatiaObservableCollection<IPhysicalDeviceModel>());
			var templates = Mock.Of<IDeviceAddOrUpdateDefaultPackageOperation>(t => t.CanExecute(It.IsAny<IPackageDeviceModel>()));
			var display = Mock.Of<IPackageDisplayInformationService>(d => d.GetDisplayInformation(It.IsAny<string>()) == Mock.Of<IPackageDisplayInformation>());
			builder.RegisterType<FirmwareProjectUpdateService>().As<IFirmwareProjectUpdateService>().SingleInstance();
			var service = Build(localPackages, Mock.Get(devices), Mock.Get(templates), Mock.Get(display), new Mock<IDownloadPackageService>(), new Mock<IDeviceUpdateOperation>(),
				new Mock<IProgress>(), new Mock<IDeviceType>(), new Mock<IRepositoryWithNewItems>()).Resolve<IFirmwareProjectUpdateService>();

			await Assert.ThrowsAsync<IOException>(() => service.UpdatePackages(new[] { update }));
			var result = await service.UpdatePackages(new[] { update });

			Assert.True(result.Success);
			Assert.Equal("0 device(s) and 1 library template(s) updated.", result.Message);
		}

		[Theory]
		[InlineData(true, ResultEnum.Unknown, 0, 1)]
		[InlineData(false, ResultEnum.Success, 1, 1)]
		[InlineData(false, ResultEnum.Failure, 1, 0)]
		public async Task LicensingDialogFetchesTheLicensesOfAPairedDeviceOnlyAndPairsAnUnpairedOneFirst(bool paired, ResultEnum pairing, int pairings, int fetches)
		{
			var device = Mock.Of<IPhysicalDeviceModel>(d => d.DeviceId == "3014F711A0000A1D");
			var pairedDevice = Mock.Of<IPhysicalDeviceModel>(d => d.DeviceId == (paired ? "3014F711A0000A1D" : "3014F711A0000B2E"));
			var devices = new Mock<IDevicesCollectionProvider>();
			devices.Setup(d => d.GetAllPairedDevices()).Returns(new SelsatiaObservableCollection<IPhysicalDeviceModel>(new[] { pairedDevice }));
			var pairService = new Mock<IDevicePairService>();
			pairService.Setup(p => p.Execute(device, DevicePairContext.General)).ReturnsAsync(Mock.Of<IResult>(r => r.Result == pairing));
			var licenses = new Mock<ILicenseService>();
			// The class is internal to Core.Ui.
			builder.RegisterType(Internal("Licensing.PairingAndLicensingService")).As<IPairingAndLicensingService>();

			await Build(devices, pairService, licenses).Resolve<IPairingAndLicensingService>().PairDeviceAndRetrieveLicenses(device);

			pairService.Verify(p => p.Execute(device, DevicePairContext.General), Times.Exactly(pairings));
			licenses.Verify(l => l.AddLicensesFromDeviceAndShowNotifier(device), Times.Exactly(fetches));
		}
	}
}
