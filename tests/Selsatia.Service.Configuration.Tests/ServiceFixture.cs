using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Xml.Linq;
using Autofac;
using Selsatia.BaseSystem.Data;
using Selsatia.Service.Configuration.IoC;
using Selsatia.Service.Configuration.Listener;

namespace Selsatia.Service.Configuration.Tests
{
    /// <summary>
    /// Starts the configuration service as the host manager does: its container, its database in
    /// a temporary file, and the listener of ServiceFactory on a free port of 127.0.0.1.
    /// </summary>
    public sealed class ServiceFixture : IDisposable
    {
        public static readonly XNamespace Ns = "http://service.schema.selsatia.de/configuration";
        public static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
        private readonly IListener listener;
        private readonly string dbPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");

        public ServiceFixture()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var config = new IocBootstrapperConfiguration { DatabaseFilePath = dbPath, ConfigurationServiceAbsoluteUrl = $"http://127.0.0.1:{port}/", ConfigurationServiceRelativeUrl = "/service/configuration" };
            var builder = new ContainerBuilder();
            new PcAutofacBootstrapper(builder, config).Initialize();
            var container = builder.Build();
            container.Resolve<IDatabaseBootstrapper>().Initialize();
            listener = new ServiceFactory().CreateConfigurationListener(config.ConfigurationServiceAbsoluteUrl, config.ConfigurationServiceRelativeUrl, container);
            listener.Start();
            Client = new HttpClient { Timeout = TimeSpan.FromSeconds(20), BaseAddress = new Uri($"http://127.0.0.1:{port}/service/configuration/") };
            Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes("test:test")));
        }

        public HttpClient Client { get; }

        public HttpResponseMessage Send(string method, string url, string body = null, string contentType = "application/atom+xml")
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            if (body != null)
            {
                request.Content = new StringContent(body, Encoding.UTF8);
                request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(contentType);
            }
            return Client.SendAsync(request).Result;
        }

        public void Dispose()
        {
            listener.Stop();
            File.Delete(dbPath);
        }
    }
}
