using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Schema;
using Autofac;
using Moq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.TransportLayer;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate;
using Selsatia.Sollemex.Modules.UpnpDiscovery;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Progress;
using SollemexDeviceStandIn;
using Xunit;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Tests
{
	/// <summary>
	/// Device search and connecting a device directly: the search button's and the connect dialog's
	/// (ConnectDeviceDirectlyViewModel) calls of IDeviceDiscoveryService, through the discovery module and Core's discovery
	/// classes as their registries join them, to the device stand-in. App.config points the SSDP search at this machine.
	/// </summary>
	public class DeviceSearchTests
	{
		private readonly ContainerBuilder builder = new ContainerBuilder();

		public DeviceSearchTests()
		{
			builder.RegisterModule<UpnpDiscoveryModuleRegistry>();
			// As Core's registry registers them.
			builder.RegisterType<Core.Http.HttpClient>().As<Core.Contracts.Http.IHttpClient>();
			builder.RegisterType<Core.GdsApi.SelsatiaDeviceDescriptionParser>().As<ISelsatiaDeviceDescriptionParser>();
			builder.RegisterType<Core.Discovery.DiscoveredDeviceModelFactory>().As<IDiscoveredDeviceModelFactory>().SingleInstance();
			builder.RegisterType<Core.Discovery.DeviceDiscoveryEventArgs>().As<IDeviceDiscoveryEventArgs>();
			builder.RegisterType<TimerWrapper>().As<ITimer>();
			builder.RegisterInstance(Mock.Of<IFirmwareUpdateService>(s => s.Items == new Universal.Collections.SelsatiaObservableCollection<IFirmwareUpdateItemModel>()));
			var devices = new Mock<IDevicesCollectionProvider>();
			devices.Setup(d => d.GetPhysicalDevicesBy(It.IsAny<Predicate<IPhysicalDeviceModel>>())).Returns(new Universal.Collections.SelsatiaObservableCollection<IPhysicalDeviceModel>());
			builder.RegisterInstance(devices.Object);
			builder.RegisterInstance(Mock.Of<IStatefulConnectionPool>());
		}

		[Fact]
		public async Task SearchFindsTheDeviceThatAnswers()
		{
			using (var device = new HttpDevice { GdsApiUri = "ws://127.0.0.1:8182/gds/api" })
			{
				device.Start();
				device.StartSsdp();

				var found = await Discover(service => service.Discover());

				Assert.Equal(device.DeviceId, found.Uid);
				Assert.Equal("ws://127.0.0.1:8182/gds/api", found.GdsApiUrl);
			}
		}

		/// <summary>
		/// Commissioning's project backup on the device the search found, through Core's device data storage as Core's registry
		/// wires it: info.xml and the project go to the service address the device announces, are counted as done (Success, what
		/// StatefulDeviceConnection.SaveProject reads) and come back as the device module's project restore reads them.
		/// </summary>
		[Fact]
		public async Task BackupStoredOnTheFoundDeviceIsReadBack()
		{
			using (var device = new HttpDevice())
			{
				device.Start();
				device.StartSsdp();
				var found = await Discover(service => service.Discover());
				var core = new ContainerBuilder();
				core.RegisterModule<Core.CoreModuleRegistry>();
				core.RegisterInstance(Mock.Of<IApplicationSettings>(s => s.IgnoreProxyForDeviceCommunication));
				// As the shell's bootstrapper registers it.
				core.RegisterType<Prism.Events.EventAggregator>().As<Prism.Events.IEventAggregator>().SingleInstance();
				// The password of the opened project (none: the device is asked without credentials).
				core.RegisterInstance(Mock.Of<Core.Contracts.Security.IProjectPasswordService>());
				using (var container = core.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents))
				{
					container.Resolve<IDictionary<string, IDiscoveredDeviceModel>>().Add(found.Uid, found);
					var storage = container.Resolve<Core.Interfaces.DeviceDataStorage.IDeviceDataStorageService>();

					var saved = await storage.SaveProject(Mock.Of<IPhysicalDeviceModel>(d => d.DeviceId == found.Uid), new MemoryStream(Encoding.UTF8.GetBytes("the project")), CancellationToken.None);
					var read = await storage.GetProject(found.Uid, CancellationToken.None);

					Assert.Equal(Universal.Http.ErrorLevel.Success, saved.Level);
					Assert.Equal(ImportedProjectStatus.Success, read.ImportStatus);
					Assert.Equal("the project", new StreamReader(read.ProjectZipStream).ReadToEnd());
				}
			}
		}

		/// <summary>No SSDP answer comes, so the direct connection reads the descriptions from port 8080, the port the code names for it.</summary>
		[Fact]
		public async Task TheDeviceAtTheEnteredAddressIsReportedWithItsDescription()
		{
			using (var device = new HttpDevice(8080) { DeviceId = "526940-0202-9042", FriendlyName = "Hall sensor", FirmwareVersion = "2.1.0" })
			{
				device.Start();

				var found = await Discover(service => service.Discover(IPAddress.Loopback));

				Assert.Equal("526940-0202-9042", found.Uid);
				Assert.Equal(IPAddress.Loopback, found.Address);
				Assert.Equal("00:0A:B3:01:02:03", found.MacAddress);
				Assert.Equal(new Version(2, 1, 0), found.FirmwareVersion);
			}
		}

		private async Task<IDiscoveredDeviceModel> Discover(Action<IDeviceDiscoveryService> discover)
		{
			var found = new TaskCompletionSource<IDiscoveredDeviceModel>();
			using (var container = builder.Build())
			{
				var client = container.Resolve<IDeviceDiscoveryClient>();
				client.DiscoveryNotificationEvent += (sender, e) => found.TrySetResult(e.Device);
				client.Start();

				discover(container.Resolve<IDeviceDiscoveryService>());

				Assert.Same(found.Task, await Task.WhenAny(found.Task, Task.Delay(20000)));
				client.Stop();
			}

			return found.Task.Result;
		}
	}

	/// <summary>
	/// The firmware upload through the classes SelsatiaDeviceModuleRegistry registers for it, against the
	/// device stand-in's XML-RPC. Core's device connection is mocked: it hands the upload to the registered XML-RPC service
	/// and the XML-RPC reset to its action, as Core's StatefulDeviceConnection does for a device without GDS.
	/// </summary>
	public class FirmwareUpdateTests : IDisposable
	{
		private const string DeviceId = "dev1";

		private readonly HttpDevice device = new HttpDevice(0, "admin", "secret");
		private readonly Mock<IStatefulDeviceConnection> connection = new Mock<IStatefulDeviceConnection>();
		private readonly Mock<IDeviceConnectionInfo> connectionInfo = new Mock<IDeviceConnectionInfo>();
		private readonly IContainer container;

		public FirmwareUpdateTests()
		{
			device.Start();
			var builder = new ContainerBuilder();
			// As SelsatiaDeviceModuleRegistry.RegisterFirmwareUpdate registers them (its Load names WPF views Mono lacks).
			builder.RegisterType<DataApplicationLayerProvider>().As<IDataApplicationLayerProvider>();
			builder.RegisterType<XmlRpcFragmentedFirmwareMgmtService>().As<IXmlRpcFragmentedFirmwareMgmtService>().SingleInstance();
			builder.RegisterType<FirmwareUploadService>().As<IFirmwareUploadService>();
			var module = typeof(SelsatiaDeviceModuleRegistry).Assembly;
			builder.RegisterType(module.GetType("Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.FirmwareUpdateResultValidationService", true)).As<IFirmwareUpdateResultValidationService>();
			builder.RegisterType(module.GetType("Selsatia.Sollemex.Modules.SelsatiaDevice.FirmwareUpdate.FirmwareUpdateValidationResult", true)).As<IFirmwareUpdateValidationResult>();
			// As Core's registry registers them: the device description read over HTTP.
			builder.RegisterType<Core.GdsApi.GdsSystemPropertiesService>().As<Core.Contracts.IGdsSystemPropertiesService>();
			builder.RegisterType<Core.GdsApi.SelsatiaDeviceDescriptionParser>().As<ISelsatiaDeviceDescriptionParser>();
			builder.RegisterType<Universal.Http.HttpClientAsyncWrapper>().As<Universal.Http.IHttpClientAsync>();
			builder.RegisterInstance(Mock.Of<ICatalogItemFirmwareService>());
			builder.RegisterInstance(Mock.Of<IApplicationSettings>());
			var pool = Mock.Of<IStatefulConnectionPool>(p => p.GetConnection(DeviceId) == connection.Object);
			builder.RegisterInstance(pool);
			builder.RegisterInstance(Mock.Of<IDeviceResolver>(r => r.GetDeviceConnectionInfo(DeviceId) == connectionInfo.Object));
			container = builder.Build();

			connectionInfo.Setup(i => i.GetFirmwareUpdateUri("/xmlrpc", 8080)).Returns(device.XmlRpcUri);
			connection.Setup(c => c.UploadFirmwareAsync(It.IsAny<IDevicePackage>(), It.IsAny<Uri>(), It.IsAny<ICredentials>(), It.IsAny<IProgress>()))
				.Returns((IDevicePackage package, Uri url, ICredentials credentials, IProgress progress) =>
					container.Resolve<IXmlRpcFragmentedFirmwareMgmtService>().UploadFirmwareAsync(url, credentials, package, progress));
			connection.Setup(c => c.RebootWithXmlRpcAsync(It.IsAny<Action>())).Returns((Action reset) => Task.Run(reset));
		}

		public void Dispose()
		{
			device.Dispose();
		}

		[Fact]
		public async Task FirmwareIsSentInFragmentsAndTheDeviceReset()
		{
			var firmware = Enumerable.Range(0, 2500).Select(i => (byte)i).ToArray();
			connectionInfo.Setup(i => i.Credentials).Returns(new NetworkCredential("admin", "secret"));
			var progress = new Mock<IProgress>();
			progress.SetupProperty(p => p.Value);

			await container.Resolve<IFirmwareUploadService>().UploadAsync(Package(Description(2500), firmware), DeviceId, null, progress.Object);

			Assert.Equal("2.1.0.0", device.FirmwareVersion);
			Assert.Equal(firmware, device.GetFile("/update/firmware.bin"));
			Assert.Equal(1, device.ResetCount);
			Assert.Equal(100, progress.Object.Value);
			Assert.False((await WaitForDevice()).Failure);
		}

		[Fact]
		public async Task DeviceBackOnItsOldFirmwareFailsTheUpdate()
		{
			var result = await WaitForDevice();

			Assert.True(result.Failure);
			Assert.True(result.ItIs(FirmwareUpdateValidationResultErrorReasonEnum.FirmwareMismatch));
			Assert.False(result.ItIs(FirmwareUpdateValidationResultErrorReasonEnum.Maintenance));
		}

		[Fact]
		public async Task RefusedCredentialsStopTheUploadBeforeAnyFile()
		{
			connectionInfo.Setup(i => i.Credentials).Returns(new NetworkCredential("admin", "wrong"));

			await Assert.ThrowsAnyAsync<Exception>(() => container.Resolve<IFirmwareUploadService>().UploadAsync(Package(Description(3), new byte[3]), DeviceId, null, Mock.Of<IProgress>()));

			Assert.Null(device.AcceptedFirmwareVersion);
			Assert.Equal(0, device.ResetCount);
		}

		[Fact]
		public async Task FragmentTheDeviceReportsFailedFailsTheUploadWithoutReset()
		{
			connectionInfo.Setup(i => i.Credentials).Returns(new NetworkCredential("admin", "secret"));

			// The description declares 3 bytes, the file holds 2500: the device answers the first fragment transfer_failed.
			await Assert.ThrowsAnyAsync<Exception>(() => container.Resolve<IFirmwareUploadService>().UploadAsync(Package(Description(3), new byte[2500]), DeviceId, null, Mock.Of<IProgress>()));

			Assert.Equal(0, device.ResetCount);
		}

		[Fact]
		public async Task DescriptionTheSchemaRefusesSendsNothing()
		{
			connectionInfo.Setup(i => i.Credentials).Returns(new NetworkCredential("admin", "secret"));
			var withoutFiles = "<FirmwareDescription><ManufacturerId>Selsatia</ManufacturerId><ModelId>GDS</ModelId><Version>2.1.0.0</Version></FirmwareDescription>";

			var error = await Assert.ThrowsAsync<XmlSchemaValidationException>(() => container.Resolve<IFirmwareUploadService>().UploadAsync(Package(withoutFiles, new byte[0]), DeviceId, null, Mock.Of<IProgress>()));

			Assert.Contains("Files", error.Message);
			Assert.Null(device.AcceptedFirmwareVersion);
		}

		/// <summary>As FirmwareUpdateService does after the upload: the device's description tells its firmware and health.</summary>
		private Task<IFirmwareUpdateValidationResult> WaitForDevice()
		{
			var target = Mock.Of<IPackageDeviceModel>(p => p.FirmwareVersion == new Version(2, 1, 0, 0));
			return container.Resolve<IFirmwareUpdateResultValidationService>().WaitForDevice(target, new CancellationTokenSource(), Mock.Of<IProgress>(), 3000,
				new Uri(device.XmlRpcUri, "/discovery/device.xml").ToString(), DeviceId, Task.CompletedTask);
		}

		private static string Description(int length) =>
			"<FirmwareDescription xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"><ManufacturerId>Selsatia</ManufacturerId><ModelId>GDS</ModelId>" +
			"<Version>2.1.0.0</Version><Files FragmentLengthMax=\"1000\"><File xsi:type=\"FirmwareFileType\" LocalFilePath=\"firmware.bin\" " +
			$"RemoteFilePath=\"/update/firmware.bin\" Length=\"{length}\" ApplyTarget=\"System\" /></Files></FirmwareDescription>";

		private static IPackageDeviceModel Package(string description, byte[] firmware)
		{
			var files = new Mock<IFileContainer>();
			files.Setup(f => f.GetFile("FirmwareDescription.xml")).Returns(() => new MemoryStream(Encoding.UTF8.GetBytes(description)));
			files.Setup(f => f.GetFile("firmware.bin")).Returns(() => new MemoryStream(firmware));
			return Mock.Of<IPackageDeviceModel>(p => p.GetContainer() == files.Object && p.XmlRpcUrl == new Uri("/xmlrpc", UriKind.Relative)
				&& p.XmlRpcPort == 8080 && p.ResetRequired);
		}
	}
}
