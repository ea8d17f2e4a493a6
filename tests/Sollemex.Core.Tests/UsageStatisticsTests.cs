using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Autofac;
using Prism.Events;
using Selsatia.Service.HostManager;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Discovery;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
using SollemexDeviceStandIn;
using Xunit;

namespace Selsatia.Sollemex.Core.Tests
{
	/// <summary>
	/// Usage statistics: read from the device stand-in through the connection pool and posted to the host
	/// manager, which hands them on to the statistics server the request named. The device-feature check is a test
	/// double: the real one (052 FeatureService) reads the device packages.
	/// </summary>
	public class UsageStatisticsTests
	{
		[Fact]
		public async Task StatisticsOfAReadableDevice_ArePostedThroughTheHostManager()
		{
			var root = Path.Combine(Path.GetTempPath(), "usagestatistics-" + Guid.NewGuid());
			var manager = new ServiceManagerConfiguration
			{
				DatabaseRootPath = Directory.CreateDirectory(Path.Combine(root, "Databases")).FullName,
				MetadataRootPath = Directory.CreateDirectory(Path.Combine(root, "Metadata")).FullName,
				ManagerPort = FreePort(), NotificationPort = FreePort(), DefaultConfigurationServicePort = FreePort(),
				BaseUrl = "/service/configuration", SyncMode = "Full", JournalMode = "Delete"
			};
			ServiceHostManager.RegisterTypes(manager);
			ServiceHostManager.Run();
			Universal.Properties.Settings.Default["HostManagerServiceUri"] = $"http://127.0.0.1:{manager.ManagerPort}/service/configuration/";
			var serverPort = FreePort();
			var core = typeof(CoreModuleRegistry).Assembly;
			var settings = (ApplicationSettingsBase)core.GetType("Selsatia.Sollemex.Core.Properties.Settings", true).GetProperty("Default").GetValue(null);
			settings["UsageStatisticsHost"] = $"http://127.0.0.1:{serverPort}";
			var server = new HttpListener();
			server.Prefixes.Add($"http://127.0.0.1:{serverPort}/");
			server.Start();
			var upload = server.GetContextAsync();

			using (var device = new GdsDevice())
			using (var container = Build(core))
			{
				device.Start();
				var discovered = new DiscoveredDeviceModel("dev1", "StandIn", "00:0A:B3:01:02:03", IPAddress.Loopback, "Stand-in", new Version(1, 0), null,
					device.GdsApiUri.ToString(), "StandIn", "1", new HealthStates(), null, null, null);
				((DiscoveredDeviceCollection)container.Resolve<IDiscoveredDeviceCollection>()).Add(discovered);

				var service = core.GetType("Selsatia.Sollemex.Core.UsageStatistics.Interfaces.IUsageStatisticsService", true);
				await (Task)service.GetMethod("Send").Invoke(container.Resolve(service), new object[] { "dev1" });

				Assert.Same(upload, await Task.WhenAny(upload, Task.Delay(20000)));
			}

			Assert.Equal("/api/usage-stats/v1/post", upload.Result.Request.Url.AbsolutePath);
			Assert.Contains("\"GetUsageStatistics\":1", new StreamReader(upload.Result.Request.InputStream).ReadToEnd());
			upload.Result.Response.Close();
			server.Close();
		}

		/// <summary>
		/// Core's device connection (StatefulDeviceConnection) observes its state through WPF's PropertyChangedEventManager,
		/// which Mono leaves unimplemented: in its place the pool hands out a connection that reads the statistics as it
		/// does, through Core's GDS API synchronizer to the discovered device's GDS address.
		/// </summary>
		private static IContainer Build(System.Reflection.Assembly core)
		{
			var builder = new ContainerBuilder();
			builder.RegisterModule<ConfigurationServiceClientModuleRegistry>();
			builder.RegisterModule<CoreModuleRegistry>();
			builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
			builder.RegisterInstance(new HostSettings()).As<Universal.Interfaces.Core.ISettingsModel>();
			builder.RegisterInstance(DeviceDownloadAndProjectIntegrityTests.Fake<Contracts.Security.IProjectPasswordService>.Create()).As<Contracts.Security.IProjectPasswordService>();
			builder.RegisterInstance(new AllFeatures()).As<IFeatureService>();
			var request = core.GetType("Selsatia.Sollemex.Core.GdsApi.Requests.GdsRequestApplicationEvent+IUsageStatisticsGdsRequest", true);
			var requestStatistics = typeof(IGdsApiConnection).GetMethod("RequestApplicationEvent").MakeGenericMethod(request, typeof(IGdsResponseForGetApplicationEvent));
			builder.Register<IStatefulDeviceConnection>((context, parameters) =>
			{
				var gds = context.Resolve<IGdsApiSynchronizer>();
				return DeviceDownloadAndProjectIntegrityTests.Fake<IStatefulDeviceConnection>.Create((name, args) => name == "GetUsageStatistics" ? ReadStatistics(gds, requestStatistics, parameters.TypedAs<string>()) : null);
			});
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}

		private static async Task<IApplicationCommandResult<IGdsApplicationEventForGetUsageStatistics>> ReadStatistics(IGdsApiSynchronizer gds, System.Reflection.MethodInfo request, string deviceId)
		{
			await gds.ConnectAsync(deviceId);
			var answer = await (Task<IGdsResponseForGetApplicationEvent>)request.Invoke(gds, null);
			var statistics = await gds.GetApplicationEvent<IGdsApplicationEventForGetUsageStatistics>(answer);
			return DeviceDownloadAndProjectIntegrityTests.Fake<IApplicationCommandResult<IGdsApplicationEventForGetUsageStatistics>>.Create((name, args) => name == "get_Result" ? statistics : statistics != null);
		}

		private static int FreePort()
		{
			var socket = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			socket.Start();
			var port = ((IPEndPoint)socket.LocalEndpoint).Port;
			socket.Stop();
			return port;
		}

		/// <summary>The device-feature check's double: every device offers every feature.</summary>
		private class AllFeatures : IFeatureService
		{
			public Task<bool> IsFeatureAvailable(IPackageData device, FeatureEnum key) => Task.FromResult(true);

			public bool GetFeatureAvailability(IPackageDeviceModel package, FeatureEnum key) => true;
		}
	}
}
