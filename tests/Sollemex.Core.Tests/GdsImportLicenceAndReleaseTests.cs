using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Events;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Requests;
using Selsatia.Sollemex.Core.Contracts.GdsApi.Responses;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Releases;
using Selsatia.Sollemex.Core.Discovery;
using Selsatia.Sollemex.Core.GdsApi.Requests;
using Selsatia.Sollemex.Core.Import;
using Selsatia.Sollemex.Core.Import.GdsProjectDataCompleter.Function;
using Selsatia.Sollemex.Core.Interfaces.GdsApi;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Releases;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using SollemexDeviceStandIn;
using Xunit;

namespace Selsatia.Sollemex.Core.Tests
{
	/// <summary>
	/// The GDS API against the device stand-in, the data model upgrade of an imported project,
	/// device-feature licences and the release list,
	/// each through the services as CoreModuleRegistry wires them.
	/// </summary>
	public class GdsImportLicenceAndReleaseTests
	{
		private const string LicenseXml = "<License Version=\"1.0\" xmlns=\"http://www.licensing.example\"><UUID>4711</UUID><Feature>Intercom</Feature><ValidTo>2030-01-31T00:00:00Z</ValidTo></License>";

		private static IContainer Build(Action<ContainerBuilder> host = null)
		{
			var builder = new ContainerBuilder();
			builder.RegisterModule<ConfigurationServiceClientModuleRegistry>();
			builder.RegisterModule<CoreModuleRegistry>();
			host?.Invoke(builder);
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}

		private static T Next<T>(BlockingCollection<T> items)
		{
			Assert.True(items.TryTake(out var item, 10000), "nothing arrived from the device");
			return item;
		}

		[Fact]
		public void Gds_ValueSetOnTheDevice_IsAnsweredReadBackAndReportedAsChange()
		{
			using (var device = new GdsDevice())
			using (var container = Build())
			{
				device.AddDataPoint(7, "urn:dp:7", "off");
				device.Start();
				var client = container.Resolve<IGdsApi>();
				var responses = new BlockingCollection<IResponse>();
				var changes = new BlockingCollection<IGdsEventForValueChanged>();
				var connected = new ManualResetEventSlim();
				client.OnConnected += (sender, args) => connected.Set();
				client.OnResponse += (sender, response) => responses.Add(response);
				client.OnValueChanged += (sender, change) => changes.Add(change);

				client.Connect(device.GdsApiUri.ToString());
				Assert.True(connected.Wait(10000));
				client.SendRequest(new GdsRequestToSetValue("on", "7"));
				var set = Assert.IsAssignableFrom<IGdsResponseForSetValue>(Next(responses));
				client.SendRequest(new GdsRequestToGetValue("urn:dp:7", GdsApiIdentificationType.Urn));
				var get = Assert.IsAssignableFrom<IGdsResponseForGetValue>(Next(responses));
				var change = Next(changes);

				Assert.False(set.HasError);
				Assert.Equal(7, get.Id);
				Assert.Equal("on", get.Value);
				Assert.Equal(("off", "on"), (change.Old, change.New));
				client.Disconnect();
			}
		}

		[Fact]
		public void Gds_UnknownDataPoint_IsAnsweredWithTheDevicesError()
		{
			using (var device = new GdsDevice())
			using (var container = Build())
			{
				device.Start();
				var client = container.Resolve<IGdsApi>();
				var responses = new BlockingCollection<IResponse>();
				var connected = new ManualResetEventSlim();
				client.OnConnected += (sender, args) => connected.Set();
				client.OnResponse += (sender, response) => responses.Add(response);

				client.Connect(device.GdsApiUri.ToString());
				Assert.True(connected.Wait(10000));
				client.SendRequest(new GdsRequestToGetValue("99"));
				var answer = Assert.IsAssignableFrom<IGdsResponseForGetValue>(Next(responses));

				Assert.True(answer.HasError);
				Assert.Equal(GdsDevice.ErrorUnknownDataPoint, answer.Error.Code);
				client.Disconnect();
			}
		}

		/// <summary>
		/// A listener that subscribes to the synchronizer once it is connected still hears of the device's value changes.
		/// </summary>
		[Fact]
		public void Gds_ListenerSubscribedAfterConnecting_IsToldOfValueChanges()
		{
			using (var device = new GdsDevice())
			using (var container = Build(host =>
			{
				host.RegisterInstance(DeviceDownloadAndProjectIntegrityTests.Fake<Contracts.Security.IProjectPasswordService>.Create()).As<Contracts.Security.IProjectPasswordService>();
				host.RegisterInstance(DeviceDownloadAndProjectIntegrityTests.Fake<IStatefulConnectionPool>.Create()).As<IStatefulConnectionPool>();
			}))
			{
				device.AddDataPoint(7, "urn:dp:7", "off");
				device.Start();
				((DiscoveredDeviceCollection)container.Resolve<IDiscoveredDeviceCollection>()).Add(new DiscoveredDeviceModel("dev1", "StandIn", "00:0A:B3:01:02:03", IPAddress.Loopback, "Stand-in",
					new Version(1, 0), null, device.GdsApiUri.ToString(), "StandIn", "1", new HealthStates(), null, null, null));
				var gds = container.Resolve<IGdsApiSynchronizer>();
				Assert.True(gds.ConnectAsync("dev1").Wait(10000));
				var changes = new BlockingCollection<IGdsEventForValueChanged>();
				gds.OnValueChanged += (sender, change) => changes.Add(change);

				Assert.True(gds.SetValueAsync("on", "urn:dp:7").Wait(10000));
				var change = Next(changes);

				Assert.Equal(("off", "on"), (change.Old, change.New));
				gds.DisconnectAsync().Wait(10000);
			}
		}

		/// <summary>
		/// When the device closes the connection, the client is disconnected and a later connect reaches the device
		/// again.
		/// </summary>
		[Fact]
		public void Gds_AfterTheDeviceClosedTheConnection_TheClientConnectsAgain()
		{
			using (var container = Build())
			{
				var client = container.Resolve<IGdsApi>();
				var connected = new SemaphoreSlim(0);
				var closed = new ManualResetEventSlim();
				var responses = new BlockingCollection<IResponse>();
				client.OnConnected += (sender, args) => connected.Release();
				client.OnWebSocketError += (sender, error) => closed.Set();
				client.OnResponse += (sender, response) => responses.Add(response);
				using (var first = new GdsDevice())
				{
					first.Start();
					client.Connect(first.GdsApiUri.ToString());
					Assert.True(connected.Wait(10000));
				}

				Assert.True(closed.Wait(10000));
				client.Disconnect();
				using (var second = new GdsDevice())
				{
					second.AddDataPoint(7, "urn:dp:7", "off");
					second.Start();
					client.Connect(second.GdsApiUri.ToString());
					Assert.True(connected.Wait(10000), "no new connection");
					client.SendRequest(new GdsRequestToGetValue("urn:dp:7", GdsApiIdentificationType.Urn));

					Assert.Equal("off", Assert.IsAssignableFrom<IGdsResponseForGetValue>(Next(responses)).Value);
					client.Disconnect();
				}
			}
		}

		[Fact]
		public void Import_OlderDataModel_IsUpgradedStepByStepToTheCurrentOne()
		{
			using (var container = Build())
			{
				var result = container.Resolve<IMajorChangeService>().RunHandler(new List<IEntry>(), "project", new Version(34, 2), new DataModelVersion(new Version(35, 0)));

				Assert.Equal(new Version(35, 0), result.ConvertedVersions[new Version(34, 2)]);
				Assert.Empty(result.Warnings);
			}
		}

		/// <summary>
		/// A device without a subdevice has no capabilities to take over; the upgrade to data model 3 goes on without them.
		/// </summary>
		[Fact]
		public void Import_DeviceWithoutSubdevice_IsUpgradedWithoutCapabilities()
		{
			var device = new XmlEntry("projects/$p/projectparts/$pp/devices/$d.xml",
				XElement.Parse($"<PhysicalDevice xmlns='{XmlNamespace.Configuration}'><LogicalName>Device1</LogicalName><Capability /></PhysicalDevice>"), "devices", null);
			using (var container = Build(host =>
			{
				host.RegisterInstance(DeviceDownloadAndProjectIntegrityTests.Fake<Contracts.Buildings.IRoomToIconIdConverter>.Create()).As<Contracts.Buildings.IRoomToIconIdConverter>();
				host.RegisterInstance(DeviceDownloadAndProjectIntegrityTests.Fake<ISubDeviceModelParser>.Create()).As<ISubDeviceModelParser>();
			}))
			{
				var result = container.Resolve<IMajorChangeService>().RunHandler(new List<IEntry> { device }, "project", new Version(2, 0), new DataModelVersion(new Version(3, 0)));

				Assert.Equal(new Version(3, 0), result.ConvertedVersions[new Version(2, 0)]);
			}
		}

		/// <summary>
		/// A user whose built-in type this version does not know is left as it is, and the upgrade goes on with the
		/// users after it.
		/// </summary>
		[Fact]
		public void Import_UserOfAnUnknownBuiltInType_IsLeftAndTheUpgradeGoesOn()
		{
			XmlEntry User(int n, string type) => new XmlEntry($"projects/$p/users/$u{n}.xml",
				XElement.Parse($"<User xmlns='{XmlNamespace.Configuration}'><BuiltInType>{type}</BuiltInType><SmartIndex>5</SmartIndex></User>"), "users", null);
			var admin = User(1, "Admin");
			var other = User(2, "Supervisor");
			using (var container = Build())
			{
				container.Resolve<IMajorChangeService>().RunHandler(new List<IEntry> { other, admin }, "project", new Version(37, 0), new DataModelVersion(new Version(38, 0)));

				Assert.Equal("1", admin.GetElementValue<string>("SmartIndex"));
				Assert.Equal("5", other.GetElementValue<string>("SmartIndex"));
			}
		}

		/// <summary>
		/// The portal password of a project before data model 38 is stored under the project's LogicalName; after the
		/// upgrade the same password is stored under the current key.
		/// </summary>
		[Fact]
		public void Import_PortalPasswordUnderTheOldKey_IsStoredUnderTheCurrentKey()
		{
			var project = new XmlEntry("projects/$p.xml", XElement.Parse($"<Project xmlns='{XmlNamespace.Configuration}'><LogicalName>P1</LogicalName>" +
				$"<PortalPassword>{new CryptographyHelper("P1").EncryptString("secret")}</PortalPassword></Project>"), "projects", null);
			using (var container = Build())
			{
				container.Resolve<IMajorChangeService>().RunHandler(new List<IEntry> { project }, "project", new Version(37, 0), new DataModelVersion(new Version(38, 0)));

				Assert.Equal("secret", new CryptographyHelper().DecryptString(project.GetElementValue<string>("PortalPassword")));
			}
		}

		/// <summary>
		/// An entry made from a template for an upgrade carries the values its setters give.
		/// </summary>
		[Fact]
		public void Import_NewEntryFromATemplate_TakesTheValuesOfItsSetters()
		{
			using (var container = Build(host => host.RegisterInstance(DeviceDownloadAndProjectIntegrityTests.Fake<Contracts.Commissioning.IKeyFactory>.Create()).As<Contracts.Commissioning.IKeyFactory>()))
			{
				var user = container.Resolve<Interfaces.Import.Tools.IEntryService>().CreateEntry(Universal.Types.EntityType.User, Universal.Types.QualifiedName.Users, "projects/$p",
					(xml, id) => xml.SetNode("LogicalName", "Installer"));

				Assert.Equal("Installer", user.GetElementValue<string>("LogicalName"));
			}
		}

		/// <summary>
		/// On a merge, a new function that no location holds has no location association to move: the function stage
		/// leaves it as it is and patches nothing.
		/// </summary>
		[Fact]
		public void Merge_NewFunctionWithoutLocation_IsLeftAsItIs()
		{
			var function = new XmlEntry("projects/$p/channelviews/$f.xml",
				XElement.Parse($"<ChannelView xmlns='{XmlNamespace.Configuration}'><EntityId>$f</EntityId><ChannelTypeId>urn:f</ChannelTypeId></ChannelView>"), "channelviews", null);
			var entries = new List<IEntry> { function };
			var scope = new Scope(new EntityRetrieverFactory(null, null).CreateEntityRetriever(entries),
				DeviceDownloadAndProjectIntegrityTests.Fake<IMergeEntityRetriever>.Create((name, args) => name == "GetNewFunctions" ? new[] { function } : null));
			using (var container = Build(host =>
			{
				host.RegisterInstance(scope).As<IRuntimeScope>();
				// The commissioning module's services that the stage's channel collision handler is built with.
				host.RegisterInstance(DeviceDownloadAndProjectIntegrityTests.Fake<Contracts.Commissioning.IDecisionController>.Create()).As<Contracts.Commissioning.IDecisionController>();
				host.RegisterInstance(DeviceDownloadAndProjectIntegrityTests.Fake<Contracts.Channel.IFreeChannelService>.Create()).As<Contracts.Channel.IFreeChannelService>();
				host.RegisterInstance(DeviceDownloadAndProjectIntegrityTests.Fake<Contracts.Commissioning.IKeyFactory>.Create()).As<Contracts.Commissioning.IKeyFactory>();
			}))
			{
				var result = container.ResolveKeyed<IProjectDataCompleter>(CompletionStages.Function).ExecuteOnMerge(entries);

				Assert.Empty(result.AssocsToAdd);
			}
		}

		[Fact]
		public void Licence_Unsigned_IsReadButRefused()
		{
			using (var container = Build())
			{
				var result = container.Resolve<ILicenseModelFactory>().Create(LicenseFile(LicenseXml));

				Assert.False(result.Success);
				Assert.Equal("4711", result.Content.Uuid);
				Assert.Equal(new DateTime(2030, 1, 31, 0, 0, 0, DateTimeKind.Utc), result.Content.ValidTo?.ToUniversalTime());
			}
		}

		[Fact]
		public void Licence_WithASignatureThatDoesNotMatch_IsRefused()
		{
			var tampered = LicenseXml.Replace("</License>",
				"<Signature xmlns=\"http://www.w3.org/2000/09/xmldsig#\"><SignedInfo><CanonicalizationMethod Algorithm=\"http://www.w3.org/TR/2001/REC-xml-c14n-20010315\" /><SignatureMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#rsa-sha1\" /><Reference URI=\"\"><Transforms><Transform Algorithm=\"http://www.w3.org/2000/09/xmldsig#enveloped-signature\" /></Transforms><DigestMethod Algorithm=\"http://www.w3.org/2000/09/xmldsig#sha1\" /><DigestValue>AAAAAAAAAAAAAAAAAAAAAAAAAAA=</DigestValue></Reference></SignedInfo><SignatureValue>AAAA</SignatureValue><KeyInfo><X509Data><X509Certificate>AAAA</X509Certificate></X509Data></KeyInfo></Signature></License>");
			using (var container = Build())
			{
				var license = container.Resolve<ILicenseModelFactory>().Create(LicenseFile(tampered)).Content;

				Assert.NotNull(license);
				Assert.False(container.Resolve<ILicenseSignatureValidationService>().ValidateLicenseSignature(license));
			}
		}

		[Fact]
		public void Releases_NewerOnlineList_IsStoredAndReported()
		{
			var online = "<releases version=\"1.0\" changeIndex=\"5\"><obvobexVersion version=\"9.1\" url=\"http://127.0.0.1/setup\" /><devices /></releases>";
			var provider = StartReleaseProvider(online, out var localFile);

			Assert.True(provider.NewReleasesAvailable);
			Assert.Contains("changeIndex=\"5\"", File.ReadAllText(localFile));
		}

		[Fact]
		public void Releases_UnreadableOnlineList_LeavesTheLocalList()
		{
			var provider = StartReleaseProvider("<releases version=\"1\" />", out var localFile);

			Assert.False(provider.NewReleasesAvailable);
			Assert.Contains("changeIndex=\"0\"", File.ReadAllText(localFile));
		}

		/// <summary>
		/// Serves the list once on this machine, points the release setting at it and awaits the provider's download;
		/// the local list starts as the bundled one.
		/// </summary>
		private static IOnlineReleaseFileProvider StartReleaseProvider(string online, out string localFile)
		{
			localFile = Path.Combine(ApplicationPaths.CommonInformations, "Releases.xml");
			ApplicationPaths.EnsureObvobexFolders();
			File.Delete(localFile);
			var port = FreePort();
			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add($"http://127.0.0.1:{port}/");
				listener.Start();
				listener.GetContextAsync().ContinueWith(request =>
				{
					var body = Encoding.UTF8.GetBytes(online);
					request.Result.Response.OutputStream.Write(body, 0, body.Length);
					request.Result.Response.Close();
				});
				var settings = new ReleaseSettings { ReleaseInformationUri = new Uri($"http://127.0.0.1:{port}/releases.xml") };
				var container = Build(host =>
				{
					host.RegisterInstance(settings).As<IApplicationSettings>();
					host.RegisterType<FileService>().As<IFileService>();
					host.RegisterType<InlineDispatcher>().As<IDispatcher>();
					host.RegisterInstance(new HostSettings()).As<Selsatia.Sollemex.Universal.Interfaces.Core.ISettingsModel>();
				});
				var provider = container.Resolve<IOnlineReleaseFileProvider>();
				((OnlineReleaseFileProvider)provider).GetAwaiter().GetResult();
				return provider;
			}
		}

		private static IFileModel LicenseFile(string xml)
		{
			return new FileModel(new IdObject("files/license.gln", "license")) { Data = Encoding.UTF8.GetBytes(xml) };
		}

		private static int FreePort()
		{
			var socket = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
			socket.Start();
			var port = ((IPEndPoint)socket.LocalEndpoint).Port;
			socket.Stop();
			return port;
		}

		/// <summary>The merge's scope: gives the one of its services that is asked for.</summary>
		private class Scope : IRuntimeScope
		{
			private readonly object[] services;

			public Scope(params object[] services)
			{
				this.services = services;
			}

			public T Resolve<T>() where T : class
			{
				return this.services.OfType<T>().FirstOrDefault();
			}
		}

		/// <summary>The program's component versions: only the data model version is read by the upgrade.</summary>
		private class DataModelVersion : IComponentVersions
		{
			public DataModelVersion(Version dataModel)
			{
				this.DataModel = dataModel;
			}

			public Version DataModel { get; }

			public Version Obvobex => new Version(0, 0);

			public bool ObvobexIsToOld(IProjectVersion datamodelVersion)
			{
				return false;
			}
		}

		/// <summary>The host's settings: only the release list's address is read here.</summary>
		private class ReleaseSettings : IApplicationSettings
		{
			public string DevicePackagesReleaseNotesUrl => string.Empty;

			public string ObvobexReleaseNotesUrl => string.Empty;

			public Uri ReleaseInformationUri { get; set; }

			public uint SdaTimeout => 10000;

			public bool IgnoreProxyForDeviceCommunication => true;
		}

		/// <summary>The host's dispatcher: without a UI thread, actions run where they are called.</summary>
		private class InlineDispatcher : IDispatcher
		{
			public void Action(Action action, DispatcherPriority priority = DispatcherPriority.Normal, bool async = true)
			{
				action();
			}

			public Action<T> Action<T>(Action<T> action, DispatcherPriority priority = DispatcherPriority.Normal, bool async = true)
			{
				return action;
			}
		}
	}

	/// <summary>The settings model the program's host registers (its own lives in the shell).</summary>
	internal class HostSettings : Selsatia.Sollemex.Universal.Interfaces.Core.ISettingsModel
	{
		public string UserName { get; set; } = "test";
		public Selsatia.Sollemex.Universal.Interfaces.Core.DataPointDisplayStyleEnum DataPointDisplayStyle { get; set; }
		public Selsatia.Sollemex.Universal.Collections.SelsatiaObservableCollection<string> ServiceUris => null;
		public string ServiceUri { get; set; }
		public string ServiceUriStringForIntegrationTests { get; set; }
		public void AddConfirmedObvobexVersionInfo(System.Version version) { }
	}
}
