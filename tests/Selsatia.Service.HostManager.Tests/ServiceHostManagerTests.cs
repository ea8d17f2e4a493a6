using System;
using System.Data.SQLite;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Xunit;

namespace Selsatia.Service.HostManager.Tests
{
	/// <summary>
	/// Starts the host manager once, as the service's OnStart does, on free loopback ports and in a
	/// temporary folder.
	/// </summary>
	public class HostManagerFixture
	{
		public HostManagerFixture()
		{
			var root = Path.Combine(Path.GetTempPath(), "hostmanager-" + Guid.NewGuid());
			this.Configuration = new ServiceManagerConfiguration
			{
				DatabaseRootPath = Directory.CreateDirectory(Path.Combine(root, "Databases")).FullName,
				MetadataRootPath = Directory.CreateDirectory(Path.Combine(root, "Metadata")).FullName,
				ManagerPort = FreePort(),
				NotificationPort = FreePort(),
				DefaultConfigurationServicePort = FreePort(),
				BaseUrl = "/service/configuration",
				SendHttpChunked = false,
				SyncMode = "Full",
				JournalMode = "Delete",
				StartStandardService = true
			};
			ServiceHostManager.RegisterTypes(this.Configuration);
			ServiceHostManager.Run();
		}

		public ServiceManagerConfiguration Configuration { get; }

		/// <summary>The listeners ask for Basic authentication, as the desktop program sends it.</summary>
		public HttpClient Client { get; } = new HttpClient
		{
			DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes("test:test"))) }
		};

		public string ManagerUrl(string path) => $"http://127.0.0.1:{this.Configuration.ManagerPort}/service/configuration/{path}";

		public static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}
	}

	public class ServiceHostManagerTests : IClassFixture<HostManagerFixture>
	{
		private static readonly XNamespace Ns = "http://service.schema.selsatia.de/configuration";
		private readonly HostManagerFixture host;

		public ServiceHostManagerTests(HostManagerFixture host)
		{
			this.host = host;
		}

		private static StringContent Metadata(string id, string name) =>
			new StringContent(new XElement(Ns + "Project", new XElement(Ns + "EntityId", id), new XElement(Ns + "Name", name)).ToString());

		private async Task<int> GetPort(string projectId)
		{
			var response = await this.host.Client.PostAsync(this.host.ManagerUrl("operations/GetPortForProject"),
				new StringContent(new XElement("ProjectId", projectId).ToString()));
			return (int)XElement.Parse(await response.Content.ReadAsStringAsync());
		}

		[Fact]
		public async Task ProjectMetadata_IsCreatedReadListedUpdatedAndDeletedWithItsDatabase()
		{
			Assert.Equal(HttpStatusCode.OK, (await this.host.Client.PostAsync(this.host.ManagerUrl("ProjectMetadata"), Metadata("meta1", "First"))).StatusCode);
			Assert.Equal(HttpStatusCode.OK, (await this.host.Client.PutAsync(this.host.ManagerUrl("ProjectMetadata"), Metadata("meta1", "Renamed"))).StatusCode);
			Assert.Contains("Renamed", await this.host.Client.GetStringAsync(this.host.ManagerUrl("ProjectMetadata/meta1")));
			Assert.Contains("meta1", await this.host.Client.GetStringAsync(this.host.ManagerUrl("ProjectMetadata/")));
			await this.GetPort("meta1");
			var database = Path.Combine(this.host.Configuration.DatabaseRootPath, "meta1.db");
			Assert.True(File.Exists(database));

			Assert.Equal(HttpStatusCode.OK, (await this.host.Client.DeleteAsync(this.host.ManagerUrl("ProjectMetadata/meta1"))).StatusCode);

			Assert.False(File.Exists(database));
			Assert.Equal(HttpStatusCode.NotFound, (await this.host.Client.GetAsync(this.host.ManagerUrl("ProjectMetadata/meta1"))).StatusCode);
		}

		[Fact]
		public async Task ProjectMetadata_UnknownProjectIsNotFound()
		{
			var response = await this.host.Client.GetAsync(this.host.ManagerUrl("ProjectMetadata/unknown"));

			Assert.Equal(HttpStatusCode.NotFound, response.StatusCode);
		}

		[Fact]
		public async Task GetPortForProject_StartsOneServiceThatServesTheProject()
		{
			var port = await this.GetPort("ported");

			Assert.Equal(port, await this.GetPort("ported"));
			var response = await this.host.Client.GetAsync($"http://127.0.0.1:{port}/service/configuration");
			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
		}

		[Fact]
		public async Task GetAnyOldProjects_FindsProjectsOfTheStandardDatabase()
		{
			var url = this.host.ManagerUrl("operations/GetAnyOldProjects");
			Assert.Equal("False", (string)XElement.Parse(await this.host.Client.GetStringAsync(url)));
			var database = Path.Combine(this.host.Configuration.DatabaseRootPath, "service.configuration.db");
			using (var connection = new SQLiteConnection($"Data Source=\"{database}\";Version=3;"))
			using (var command = connection.CreateCommand())
			{
				connection.Open();
				command.CommandText = "INSERT INTO main (id, collectionuid) VALUES ('old1', 'p')";
				command.ExecuteNonQuery();
			}

			Assert.Equal("True", (string)XElement.Parse(await this.host.Client.GetStringAsync(url)));
		}

		[Fact]
		public async Task UsageStatistics_ArePostedToTheHostThatTheBodyNames()
		{
			var port = HostManagerFixture.FreePort();
			var receiver = new HttpListener();
			receiver.Prefixes.Add($"http://127.0.0.1:{port}/");
			receiver.Start();
			var received = receiver.GetContextAsync();
			var statistics = new XElement("UsageStatistics",
				new XElement("Host", $"http://127.0.0.1:{port}/"),
				new XElement("requestTarget", "statistics/upload"),
				new XElement("header", new XElement("Content-Type", "application/json")),
				new XElement("Body", "{\"starts\":3}"));

			// Statistics that can't be read are dropped and don't hold up the next upload.
			var unreadable = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Cache", "unreadable.data");
			Assert.Equal(HttpStatusCode.OK, (await this.host.Client.PostAsync(this.host.ManagerUrl("UsageStatistics?deviceid=unreadable"), new StringContent("no xml"))).StatusCode);
			await Task.Delay(1000);

			var response = await this.host.Client.PostAsync(this.host.ManagerUrl("UsageStatistics?deviceid=device1"), new StringContent(statistics.ToString()));

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
			Assert.True(received.Wait(TimeSpan.FromSeconds(20)));
			var request = received.Result.Request;
			Assert.Equal("/statistics/upload", request.Url.AbsolutePath);
			Assert.Equal("application/json", request.ContentType);
			Assert.Equal("{\"starts\":3}", new StreamReader(request.InputStream).ReadToEnd());
			received.Result.Response.Close();
			receiver.Stop();
			await Task.Delay(1000);
			Assert.False(File.Exists(unreadable));
		}

		[Fact]
		public async Task Notifications_PushTheChangesEventToConnectedClients()
		{
			var socket = new ClientWebSocket();
			await socket.ConnectAsync(new Uri($"ws://127.0.0.1:{this.host.Configuration.NotificationPort}/"), CancellationToken.None);
			await Task.Delay(200);

			await this.host.Client.PostAsync(this.host.ManagerUrl("ProjectMetadata"), Metadata("notified", "N"));

			var buffer = new byte[8192];
			var message = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), new CancellationTokenSource(10000).Token);
			var changes = XElement.Parse(Encoding.UTF8.GetString(buffer, 0, message.Count));
			Assert.Equal(Ns + "ChangesEvent", changes.Name);
			Assert.Equal("notified", (string)changes.Element(Ns + "ChangeEventItem").Element(Ns + "EntityId"));
			Assert.Equal("Create", (string)changes.Element(Ns + "ChangeEventItem").Element(Ns + "Action"));
		}

		[Fact]
		public async Task StandardService_AnswersOnTheDefaultPort()
		{
			var response = await this.host.Client.GetAsync($"http://127.0.0.1:{this.host.Configuration.DefaultConfigurationServicePort}/service/configuration");

			Assert.Equal(HttpStatusCode.OK, response.StatusCode);
		}
	}
}
