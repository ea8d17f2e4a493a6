using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Moq;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.Http;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Contracts.Ssdp.Handler;
using Selsatia.Sollemex.Modules.UpnpDiscovery.Interfaces.Parser.Ssdp;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Interfaces;
using Xunit;

namespace Selsatia.Sollemex.Modules.UpnpDiscovery.Tests
{
    /// <summary>
    /// The module's classes as the program registers them. What Core's registry adds for them (the HTTP client, the
    /// vendor description parser, the device model factory and the event args) is mocked; App.config points the SSDP
    /// address at 127.0.0.1, where the test's responder answers.
    /// </summary>
    public class UpnpDiscoveryTests
    {
        private const string DeviceUrn = "urn:selsatia-de:device:Device:1";

        private readonly Mock<IHttpClient> http = new Mock<IHttpClient>();
        private readonly Mock<IDiscoveredDeviceModelFactory> models = new Mock<IDiscoveredDeviceModelFactory>();
        private readonly Mock<ISelsatiaDeviceDescriptionParser> vendorParser = new Mock<ISelsatiaDeviceDescriptionParser>();
        private readonly IContainer container;

        public UpnpDiscoveryTests()
        {
            vendorParser.Setup(p => p.Parse("<vendor/>")).Returns(Mock.Of<ISelsatiaDeviceDescription>(d => d.MacAddress == "00:0A:B3:01:02:03" && d.FirmwareVersion == "2.1.0"));
            this.models.Setup(f => f.Create(It.IsAny<ISsdpEventArgs>())).Returns((ISsdpEventArgs a) => Mock.Of<IDiscoveredDeviceModel>(m => m.Uid == a.DeviceId && m.Address == a.Address));

            var builder = new ContainerBuilder();
            builder.RegisterModule<UpnpDiscoveryModuleRegistry>();
            builder.RegisterInstance(this.http.Object);
            builder.RegisterInstance(vendorParser.Object);
            builder.RegisterInstance(this.models.Object);
            builder.RegisterType<TimerWrapper>().As<ITimer>();
            builder.RegisterInstance<Func<EventType, IDiscoveredDeviceModel, IDeviceDiscoveryEventArgs>>((t, d) => Mock.Of<IDeviceDiscoveryEventArgs>(a => a.EventType == t && a.Device == d));
            this.container = builder.Build();
        }

        /// <summary>
        /// Core's discovery as CoreModuleRegistry wires it: the device discovery manager over this module's
        /// client, with Core's device model factory, discovered device collection and event args.
        /// </summary>
        [Fact]
        public async Task SearchTurnsTheAnswerIntoADiscoveredDevice_WhichCoresDiscoveryManagerKeeps()
        {
            this.http.Setup(h => h.Get(new Uri("http://127.0.0.1:8080/upnp.xml"), It.IsAny<int>())).Returns(
                "<root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device><deviceType>" + DeviceUrn + "</deviceType><friendlyName>Hall sensor</friendlyName>" +
                "<modelName>GDS 1</modelName><modelURL>http://127.0.0.1:8080/vendor.xml</modelURL><UDN>uuid:526940-0202-9042</UDN></device></root>");
            this.http.Setup(h => h.Get(new Uri("http://127.0.0.1:8080/vendor.xml"), It.IsAny<int>())).Returns("<vendor/>");
            var builder = new ContainerBuilder();
            builder.RegisterModule<UpnpDiscoveryModuleRegistry>();
            builder.RegisterInstance(this.http.Object);
            builder.RegisterInstance(this.vendorParser.Object);
            builder.RegisterType<TimerWrapper>().As<ITimer>();
            builder.RegisterType<Core.Discovery.DiscoveredDeviceModelFactory>().As<IDiscoveredDeviceModelFactory>().UsingConstructor();
            builder.RegisterType<Core.Discovery.DiscoveredDeviceCollection>().As<IDiscoveredDeviceCollection>().As<IDictionary<string, IDiscoveredDeviceModel>>().SingleInstance();
            builder.RegisterType<Core.Discovery.DeviceDiscoveryEventArgs>().As<IDeviceDiscoveryEventArgs>();
            builder.RegisterType<Prism.Events.EventAggregator>().As<Prism.Events.IEventAggregator>().SingleInstance();
            builder.RegisterType<Core.Discovery.DeviceDiscoveryManager>().As<IDeviceDiscoveryManager>().SingleInstance();

            using (var core = builder.Build())
            using (var responder = new UdpClient())
            {
                responder.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                responder.Client.Bind(new IPEndPoint(IPAddress.Loopback, 1900));
                var found = new TaskCompletionSource<IDiscoveredDeviceModel>();
                var manager = core.Resolve<IDeviceDiscoveryManager>();
                manager.StateEvent += (sender, e) => found.TrySetResult(e.Device);
                manager.Start();
                core.Resolve<IDeviceDiscoveryClient>().SendSearch();

                var receive = responder.ReceiveAsync();
                Assert.Same(receive, await Task.WhenAny(receive, Task.Delay(10000)));
                Assert.StartsWith("M-SEARCH * HTTP/1.1\r\nHOST: 127.0.0.1:1900\r\n", Encoding.ASCII.GetString(receive.Result.Buffer));
                var answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nST: " + DeviceUrn + "\r\nUSN: uuid:526940-0202-9042::" + DeviceUrn +
                    "\r\nLOCATION: http://127.0.0.1:8080/upnp.xml\r\nGDSAPIURI.GDS.SELSATIA.DE: wss://127.0.0.1:4432/gds/api\r\n\r\n");
                responder.Send(answer, answer.Length, receive.Result.RemoteEndPoint);

                Assert.Same(found.Task, await Task.WhenAny(found.Task, Task.Delay(10000)));
                manager.Stop();
                var device = core.Resolve<IDiscoveredDeviceCollection>()["526940-0202-9042"];
                Assert.Same(found.Task.Result, device);
                Assert.Equal("Hall sensor", device.EntityName);
                Assert.Equal("00:0A:B3:01:02:03", device.MacAddress);
                Assert.Equal(new Version(2, 1, 0), device.FirmwareVersion);
                Assert.Equal("wss://127.0.0.1:4432/gds/api", device.GdsApiUrl);
                Assert.Equal(IPAddress.Loopback, device.Address);
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("\r\nST: " + DeviceUrn + "\r\n\r\n")]
        [InlineData("HTTP/1.1 200 OK\r\nMX 3\r\n\r\n")]
        public void MalformedTelegramIsDropped(string message)
        {
            Assert.Null(this.container.Resolve<ISsdpParser>().Parse(message));
            Assert.Null(this.container.Resolve<ISsdpTelegramHandler>().Handle(message, new IPEndPoint(IPAddress.Loopback, 1900)));
        }

        [Fact]
        public void DescriptionOnAnotherHostIsNotFetched()
        {
            var answer = "HTTP/1.1 200 OK\r\nST: " + DeviceUrn + "\r\nUSN: uuid:1::" + DeviceUrn + "\r\nLOCATION: http://192.0.2.9/upnp.xml\r\n\r\n";

            Assert.Null(this.container.Resolve<ISsdpTelegramHandler>().Handle(answer, new IPEndPoint(IPAddress.Loopback, 1900)));
            this.http.Verify(h => h.Get(It.IsAny<Uri>(), It.IsAny<int>()), Times.Never);
        }

        /// <summary>
        /// A device description may name its vendor description relative to where it was fetched, as UPnP devices commonly
        /// do; both the SSDP answer and the direct query (the manual adapter asks port 8080) fetch it from that host.
        /// </summary>
        [Fact]
        public void RelativeModelUrlIsFetchedFromTheDescriptionsHost()
        {
            var description = "<root xmlns=\"urn:schemas-upnp-org:device-1-0\"><device><deviceType>" + DeviceUrn + "</deviceType><friendlyName>Hall sensor</friendlyName>" +
                "<modelName>GDS 1</modelName><modelURL>/vendor.xml</modelURL><UDN>uuid:526940-0202-9042</UDN></device></root>";
            this.http.Setup(h => h.Get(new Uri("http://127.0.0.1:8080/upnp.xml"), It.IsAny<int>())).Returns(description);
            this.http.Setup(h => h.Get(new Uri("http://127.0.0.1:8080/discovery/ssdp"), It.IsAny<int>())).Returns(description);
            this.http.Setup(h => h.Get(new Uri("http://127.0.0.1:8080/vendor.xml"), It.IsAny<int>())).Returns("<vendor/>");
            var answer = "HTTP/1.1 200 OK\r\nST: " + DeviceUrn + "\r\nUSN: uuid:526940-0202-9042::" + DeviceUrn + "\r\nLOCATION: http://127.0.0.1:8080/upnp.xml\r\n\r\n";
            var manual = this.container.Resolve<Interfaces.IManualSsdpAdapter>();
            ISsdpEventArgs direct = null;
            manual.SsdpEvent += (sender, e) => direct = e;

            var ssdpArgs = this.container.Resolve<ISsdpTelegramHandler>().Handle(answer, new IPEndPoint(IPAddress.Loopback, 1900));
            manual.Discover(IPAddress.Loopback);

            Assert.Equal("00:0A:B3:01:02:03", ssdpArgs?.MacAddress);
            Assert.Equal("00:0A:B3:01:02:03", direct?.MacAddress);
        }

        [Fact]
        public void ByeByeNeedsNoDescriptionAndReportsTheDeviceGone()
        {
            var byeBye = "NOTIFY * HTTP/1.1\r\nNT: " + DeviceUrn + "\r\nNTS: ssdp:byebye\r\nUSN: uuid:526940-0202-9042::" + DeviceUrn + "\r\n\r\n";

            var ssdpArgs = this.container.Resolve<ISsdpTelegramHandler>().Handle(byeBye, new IPEndPoint(IPAddress.Loopback, 1900));

            Assert.Equal("526940-0202-9042", ssdpArgs.DeviceId);
            Assert.Equal(EventType.Bye, this.container.Resolve<Models.IDeviceDiscoveryEventArgsFactory>().Create(ssdpArgs).EventType);
        }
    }
}
