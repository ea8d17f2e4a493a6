using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SdaClientProtocolProxies.KnxIp;
using SdaClientProtocolProxies.KnxIp.KnxIpMessages;
using Xunit;

namespace SdaClientProtocolProxies.Tests
{
	public class KnxIpTests
	{
		/// <summary>A search response as a KNX IP router sends it, in KNXnet/IP wire format.</summary>
		private static byte[] SearchResponseFrame(IPEndPoint control)
		{
			var data = new byte[76];
			new byte[] { 0x06, 0x10, 0x02, 0x02, 0x00, 76, 0x08, 0x01 }.CopyTo(data, 0);
			control.Address.GetAddressBytes().CopyTo(data, 8);
			data[12] = (byte)(control.Port >> 8);
			data[13] = (byte)control.Port;
			// device information DIB: TP1, programming mode, 1.1.5, MAC 00:24:6D:01:02:03, name
			new byte[] { 54, 0x01, 0x02, 0x01, 0x11, 0x05 }.CopyTo(data, 14);
			new byte[] { 0x00, 0x24, 0x6D, 0x01, 0x02, 0x03 }.CopyTo(data, 32);
			Encoding.ASCII.GetBytes("KNX IP Router").CopyTo(data, 38);
			// supported service families DIB: core v2, tunnelling v1, device management v2
			new byte[] { 8, 0x02, 0x02, 0x02, 0x04, 0x01, 0x03, 0x02 }.CopyTo(data, 68);
			return data;
		}

		[Fact]
		public void MessagesFollowTheWireFormat()
		{
			var frame = SearchResponseFrame(new IPEndPoint(IPAddress.Parse("192.168.1.20"), 3671));
			Assert.True(SearchResponse.IsOfType(frame));
			var response = new SearchResponse();
			response.FromByteArray(frame);
			Assert.Equal("192.168.1.20:3671", response.Hpai.ToString());
			Assert.Equal("KNX IP Router", response.DeviceInfo.DeviceFriendlyName);
			Assert.Equal("1.1.5", response.DeviceInfo.IndividualAddress.ToString());
			Assert.Equal("00:24:6D:01:02:03", response.DeviceInfo.MacAddress.ToString());
			Assert.True(response.DeviceInfo.Status.HasFlag(DeviceStatus.ProgMode));
			Assert.Equal(new[] { ServiceFamily.Core, ServiceFamily.Tunneling, ServiceFamily.IpDevMgmt }, response.SupportedServiceFamilies.Select(f => f.Family).ToArray());
			Assert.Equal(frame, (byte[])response);
			var copy = (SearchResponse)response.Clone();
			copy.DeviceInfo.DeviceFriendlyName = "other";
			copy.Hpai.Port = 1;
			Assert.Equal(frame, (byte[])response);

			var request = new ConnectRequest(ConnectionType.TunnelConnection, false);
			request.ControlEndPoint.IpAddress = IPAddress.Parse("10.0.0.1");
			request.ControlEndPoint.Port = 0x1234;
			((CRITunnel)request.Cri).Layer = KnxLayer.LinkLayer;
			var bytes = (byte[])request;
			Assert.Equal(new byte[]
			{
				0x06, 0x10, 0x02, 0x05, 0x00, 0x1A, 0x08, 0x01, 10, 0, 0, 1, 0x12, 0x34,
				0x08, 0x01, 0, 0, 0, 0, 0, 0, 0x04, 0x04, 0x02, 0x00
			}, bytes);
			Assert.True(ConnectRequest.IsOfType(bytes));
			var parsed = new ConnectRequest(ConnectionType.DeviceMgmtConnection, false);
			parsed.FromByteArray(bytes);
			Assert.IsType<CRITunnel>(parsed.Cri);
			Assert.Equal("10.0.0.1:4660", parsed.ControlEndPoint.ToString());
		}

		[Fact]
		public void ParsersRejectForeignAndBrokenFrames()
		{
			var frame = SearchResponseFrame(new IPEndPoint(IPAddress.Loopback, 3671));
			var wrongLength = frame.Take(75).ToArray();
			var wrongVersion = (byte[])frame.Clone();
			wrongVersion[1] = 0x20;
			Assert.False(SearchResponse.IsOfType(wrongLength));
			Assert.False(SearchResponse.IsOfType(wrongVersion));
			Assert.False(SearchResponseExtended.IsOfType(frame));
			Assert.False(SearchRequest.IsOfType(frame));
			Assert.False(Header.TryGetServiceTypeId(new byte[] { 0x06, 0x10, 0x07, 0x77, 0x00, 0x06 }, out _));
			Assert.Equal("0x0777", Header.TryGetServiceTypeIdAsString(new byte[] { 0x06, 0x10, 0x07, 0x77, 0x00, 0x06 }));

			// a connect request with an unknown connection type in its CRI
			var request = (byte[])new ConnectRequest(ConnectionType.TunnelConnection, false);
			request[23] = 0x07;
			Assert.True(ConnectRequest.IsOfType(request));
			Assert.Throws<NotImplementedException>(() => new ConnectRequest(ConnectionType.TunnelConnection, false).FromByteArray(request));

			// an error response carries neither data endpoint nor CRD
			var error = new byte[] { 0x06, 0x10, 0x02, 0x06, 0x00, 0x08, 0x00, (byte)ErrorCodes.NoMoreConnections };
			Assert.True(ConnectResponse.IsOfType(error));
			var response = new ConnectResponse(ConnectionType.TunnelConnection);
			response.FromByteArray(error);
			Assert.Equal(ErrorCodes.NoMoreConnections, response.StatusCode);
			Assert.Null(response.DataEndPoint);
			Assert.Equal(error, (byte[])response);
		}

		/// <summary>Hands each message the proxies log to an action, on the logging thread.</summary>
		private sealed class OnLog : log4net.Appender.IAppender
		{
			private readonly Action<string> action;

			public OnLog(Action<string> action)
			{
				this.action = action;
			}

			public string Name { get; set; }

			public void Close()
			{
			}

			public void DoAppend(log4net.Core.LoggingEvent loggingEvent)
			{
				action(loggingEvent.RenderedMessage);
			}
		}

		/// <summary>Runs the remote discovery against a device that answers on 127.0.0.1:3671.</summary>
		private static KnxIpDevice Discover(KnxIpDeviceList list, IPEndPoint deviceControl)
		{
			GlobalSettings.KnxIpMulticastAddress = "127.0.0.1";
			using (var device = new UdpClient(new IPEndPoint(IPAddress.Loopback, 3671)) { Client = { ReceiveTimeout = 5000 } })
			using (var discovery = new KnxDiscovery(line => { }) { SupportDevicesWithLocalIpAddressForTestPurposes = true })
			{
				var found = new List<KnxIpDevice>();
				var foundEvent = new ManualResetEvent(false);
				discovery.OnKnxIpDeviceFound += (sender, e) =>
				{
					found.Add(e.Device);
					foundEvent.Set();
				};
				Assert.Null(discovery.Run(Loopback.Connection, list));

				var connector = new IPEndPoint(IPAddress.Any, 0);
				var request = new SearchRequest();
				request.FromByteArray(device.Receive(ref connector));
				Assert.Equal(connector.Port, request.Hpai.Port);
				var answer = SearchResponseFrame(deviceControl);
				device.Send(answer, answer.Length, connector);

				Assert.True(foundEvent.WaitOne(5000));
				return Assert.Single(found);
			}
		}

		[Fact]
		public void RemoteDiscoveryFindsDevice()
		{
			using (var list = new KnxIpDeviceList(line => { }, "SDA ", new Notifications(), true, null, false))
			{
				var knxDevice = Discover(list, new IPEndPoint(IPAddress.Loopback, 3672));
				Assert.Equal("* KNX IP Router", knxDevice.Name);
				Assert.Equal("127.0.0.1:3672", knxDevice.EndPointInfo);
				Assert.Equal("Tun, DevMgmtV2", knxDevice.SupportedServices);
				Assert.True(knxDevice.SupportsTcp);
			}
		}

		[Fact]
		public void PublishedDeviceRelaysTunnelConnection()
		{
			var notifications = new Notifications();
			using (var device = Loopback.Udp())
			using (var client = Loopback.Udp())
			using (var list = new KnxIpDeviceList(line => { }, "SDA ", notifications, true, null, false) { Connection = Loopback.Connection })
			{
				var deviceEndPoint = (IPEndPoint)device.Client.LocalEndPoint;
				var knxDevice = Discover(list, deviceEndPoint);
				// the all-hosts group: joining it sends nothing
				GlobalSettings.KnxIpMulticastAddress = "224.0.0.1";
				knxDevice.IsPublished = true;
				Assert.True(knxDevice.IsPublished);
				var proxy = new IPEndPoint(knxDevice.ProxyIpAddress, (int)knxDevice.ProxyIpPort.Value);
				Assert.Equal(IPAddress.Loopback, proxy.Address);

				// an ETS-style client opens a tunnel through the proxy
				var clientEndPoint = (IPEndPoint)client.Client.LocalEndPoint;
				var connect = new ConnectRequest(ConnectionType.TunnelConnection, false);
				connect.ControlEndPoint.IpAddress = connect.DataEndPoint.IpAddress = IPAddress.Loopback;
				connect.ControlEndPoint.Port = connect.DataEndPoint.Port = (ushort)clientEndPoint.Port;
				((CRITunnel)connect.Cri).Layer = KnxLayer.LinkLayer;
				client.Send((byte[])connect, connect.TotalLength, proxy);

				var connector = new IPEndPoint(IPAddress.Any, 0);
				var forwarded = new ConnectRequest(ConnectionType.TunnelConnection, false);
				forwarded.FromByteArray(device.Receive(ref connector));
				Assert.Equal(connector.ToString(), forwarded.ControlEndPoint.ToString());
				Assert.Equal(connector.ToString(), forwarded.DataEndPoint.ToString());

				// a client that answers at once: its tunnelling request on channel 7 (group write 0/0/1) comes in while the
				// proxy sends it the connect response, and reaches the device unchanged
				var tunnel = new byte[] { 0x06, 0x10, 0x04, 0x20, 0x00, 0x15, 0x04, 0x07, 0x00, 0x00, 0x11, 0x00, 0xBC, 0xE0, 0x00, 0x00, 0x00, 0x01, 0x01, 0x00, 0x81 };
				byte[] tunnelAtDevice = null;
				log4net.Config.BasicConfigurator.Configure(new OnLog(message =>
				{
					if (tunnelAtDevice == null && message == $"sending 20 bytes local from {proxy.Port} to {clientEndPoint}")
					{
						tunnelAtDevice = new byte[0];
						client.Send(tunnel, tunnel.Length, proxy);
						var from = new IPEndPoint(IPAddress.Any, 0);
						try
						{
							tunnelAtDevice = device.Receive(ref from);
						}
						catch (SocketException)
						{
						}
					}
				}));

				// channel 7, data endpoint of the device, tunnel CRD with individual address 1.1.255
				var response = new byte[] { 0x06, 0x10, 0x02, 0x06, 0x00, 0x14, 0x07, 0x00, 0x08, 0x01, 127, 0, 0, 1,
					(byte)(deviceEndPoint.Port >> 8), (byte)deviceEndPoint.Port, 0x04, 0x04, 0x11, 0xFF };
				device.Send(response, response.Length, connector);

				var relayedFrom = new IPEndPoint(IPAddress.Any, 0);
				var relayed = new ConnectResponse(ConnectionType.TunnelConnection);
				relayed.FromByteArray(client.Receive(ref relayedFrom));
				Assert.Equal(7, relayed.Channel);
				Assert.Equal(proxy.ToString(), relayed.DataEndPoint.ToString());
				Assert.Equal("1.1.255", ((CRDTunnel)relayed.Crd).KnxAddress.ToString());

				Assert.Equal(tunnel, tunnelAtDevice);
				// the proxy tells of the opened connection once the response is out
				Assert.True(SpinWait.SpinUntil(() => notifications.Opened.Count == 1, 5000));

				knxDevice.IsPublished = false;
				Assert.Null(knxDevice.ProxyIpPort);
			}
		}
	}
}
