using System;
using System.Collections.Generic;
using System.Security;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using System.Threading;
using Autofac;
using LibSdaClient;
using Prism.Events;
using SdaClientProtocolProxies;
using SdaClientProtocolProxies.Settings;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Service;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper;
using Selsatia.Sollemex.Modules.UpnpDiscovery;
using Selsatia.Sollemex.Universal;
using Xunit;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess.Tests
{
	/// <summary>
	/// The remote access connection as SecureDeviceAccessModuleRegistry wires it (its non-WPF registrations replayed), against
	/// the relay client stand-in, whose connector LOCALCONNECTOR1 is listed in the module's SdaClient.conf.
	/// </summary>
	public class SecureDeviceAccessTests
	{
		private const string Connector = "LOCALCONNECTOR1";

		private static IContainer CreateContainer()
		{
			// KNX/IP discovery, started on connect, goes to this machine.
			GlobalSettings.KnxIpMulticastAddress = "127.0.0.1";
			var builder = new ContainerBuilder();
			builder.RegisterModule<UpnpDiscoveryModuleRegistry>();
			builder.RegisterType<EventAggregator>().As<IEventAggregator>().SingleInstance();
			builder.RegisterInstance(new Settings()).As<IApplicationSettings>();
			builder.RegisterType<TcpProxyWrapper>().As<ITcpProxy>();
			builder.RegisterType<SdaClientWrapper>().As<ISdaClient>();
			builder.RegisterType<UdpServerWrapper>().As<IUdpServer>();
			builder.RegisterType<TcpClientWrapper>().As<ITcpClient>();
			builder.RegisterType<SslStreamWrapper>().As<ISslStream>();
			builder.RegisterType<SdaDeviceDiscoveryClient>().As<ISdaDeviceDiscoveryClient>().SingleInstance();
			builder.RegisterType<SdaApiClient>().As<ISdaApiClient>().As<Contracts.ISdaApiConnection>().SingleInstance();
			builder.RegisterType<ConnectionResultFactory>().As<IConnectionResultFactory>();
			builder.RegisterType<SdaSsdpClient>().As<ISdaSsdpClient>();
			builder.RegisterType<StaticDiscoveredSdaDeviceModelFactory>().As<IDiscoveredSdaDeviceModelFactory>();
			builder.RegisterType<DiscoveringEventArgsFactory>().As<IDiscoveringEventArgsFactory>();
			builder.RegisterType<SdaHttpClient>().As<ISdaHttpClient>();
			// Core's (CoreModuleRegistry) discovery and GDS API address registrations that the discovery client needs.
			builder.RegisterType<Core.Discovery.DiscoveredDeviceModelFactory>().As<Core.Contracts.Discovery.IDiscoveredDeviceModelFactory>().SingleInstance();
			builder.RegisterType<Core.GdsApi.GdsApiUri>().As<Core.Contracts.Device.IGdsApiUri>();
			builder.RegisterType<Core.Project.CurrentProjectProvider>().As<Core.Contracts.ICurrentProjectProvider>();
			builder.RegisterType<Core.Discovery.DeviceDiscoveryEventArgs>().As<Core.Contracts.Discovery.IDeviceDiscoveryEventArgs>();
			return builder.Build();
		}

		[Fact]
		public async System.Threading.Tasks.Task Connect_WithTheConnectorsAccessKey_OpensTheSession_AndAWrongKeyIsRefused()
		{
			using (var container = CreateContainer())
			{
				new SdaClient("<SdaClient/>").CreateAKey(Connector, "user", "password", "test key", 1000, out var accessKey);
				var connection = container.Resolve<Contracts.ISdaApiConnection>();
				var client = container.Resolve<ISdaApiClient>();

				var refused = await connection.ConnectAsync(Connector, "not-the-key", new CancellationTokenSource());
				Assert.False(refused.Success);
				Assert.Equal(Resources.Resources.SdaAuthenticationFailed, refused.Reason);
				Assert.False(client.Connected);

				var result = await connection.ConnectAsync(Connector, accessKey.Key, new CancellationTokenSource());
				Assert.True(result.Success, result.Reason);
				Assert.True(client.Connected);
				Assert.Equal("Local connector (" + Connector + ")", client.GetDeviceName(Connector, accessKey.Key));

				client.Disconnect();
				Assert.False(client.Connected);
			}
		}

		[Fact]
		public void ProjectPasswordChange_ReEncryptsTheStoredAccessKey_AndAWrongOldPasswordLeavesItAsItWas()
		{
			var settings = new Mock<ISdaSystemSettingsModel>();
			settings.SetupProperty(s => s.SdaAuthorizationKey, new CryptographyHelper("old").EncryptString("the access key"));
			var collection = new Mock<IObservableCollection<ISdaSystemSettingsModel>>();
			collection.Setup(c => c.GetEnumerator()).Returns(() => new List<ISdaSystemSettingsModel> { settings.Object }.GetEnumerator());
			var project = new Mock<IProjectModel>();
			var repository = new Mock<IRepository>();
			repository.Setup(r => r.GetChildCollection<ISdaSystemSettingsModel>(project.Object, QualifiedName.ProjectParts)).Returns(collection.Object);
			Core.Contracts.IReEncryptionService reEncryption = new SdaReEncryption(password => new CryptographyHelper(password));

			var stored = settings.Object.SdaAuthorizationKey;
			Assert.ThrowsAny<Exception>(() => reEncryption.Execute(Secure("wrong"), Secure("new"), project.Object, repository.Object));
			Assert.Equal(stored, settings.Object.SdaAuthorizationKey);

			reEncryption.Execute(Secure("old"), Secure("new"), project.Object, repository.Object);
			Assert.Equal("the access key", new CryptographyHelper("new").DecryptString(settings.Object.SdaAuthorizationKey));
			repository.Verify(r => r.Update(settings.Object), Times.Once);
		}

		[Fact]
		public void HttpGet_ReturnsWhenTheDeviceClosesTheConnectionBeforeTheBodyIsComplete()
		{
			var replies = new Queue<string>(new[] { "HTTP/1.1 200 Connection established\r\n\r\n", "HTTP/1.1 200 OK\r\nContent-Length: 100\r\n\r\n<root>" });
			var stream = new Mock<ISslStream>();
			stream.Setup(s => s.Read(It.IsAny<byte[]>(), 0, It.IsAny<int>()))
				.Returns((byte[] buffer, int offset, int count) =>
				{
					// The proxy's answer, then the device's headers and a part of its body; then the device closes.
					if (replies.Count == 0) return 0;
					var reply = replies.Dequeue();
					return System.Text.Encoding.UTF8.GetBytes(reply, 0, reply.Length, buffer, 0);
				});
			var client = new SdaHttpClient(Mock.Of<ISdaApiClient>(), (tcp, leaveOpen) => stream.Object, (host, port) => Mock.Of<ITcpClient>());
			try
			{
				var get = System.Threading.Tasks.Task.Run(() => client.Get(new Uri("http://device.local/description.xml")));
				Assert.True(get.Wait(5000), "Get still reading after the device closed the connection");
				Assert.Equal(string.Empty, get.Result);
			}
			finally
			{
				client.Dispose();
			}
		}

		private static SecureString Secure(string text)
		{
			var secure = new SecureString();
			foreach (var c in text) secure.AppendChar(c);
			return secure;
		}

		private class Settings : IApplicationSettings
		{
			public string DevicePackagesReleaseNotesUrl => null;
			public string ObvobexReleaseNotesUrl => null;
			public Uri ReleaseInformationUri => null;
			public uint SdaTimeout => 2;
			public bool IgnoreProxyForDeviceCommunication => true;
		}
	}
}
