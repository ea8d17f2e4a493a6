using System.Net;

namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
	/// <summary>
	/// Host protocol address information (HPAI): length 8, host protocol, IPv4 address and port.
	/// </summary>
	public class HpaIv4
	{
		public int StructureLength = 8;
		public HostProtocol HostProtocol = HostProtocol.Ipv4Udp;
		public IPAddress IpAddress = IPAddress.Any;
		public ushort Port;

		public override string ToString()
		{
			return $"{IpAddress}:{Port}";
		}

		public void FromByteArray(byte[] data, int index)
		{
			StructureLength = data[index];
			HostProtocol = (HostProtocol)data[index + 1];
			IpAddress = new IPAddress(new[] { data[index + 2], data[index + 3], data[index + 4], data[index + 5] });
			Port = Header.MakeUShort(data, index + 6);
		}

		public void ToByteArray(byte[] data, int index)
		{
			data[index] = (byte)StructureLength;
			data[index + 1] = (byte)HostProtocol;
			IpAddress.GetAddressBytes().CopyTo(data, index + 2);
			Header.SetUShort(Port, data, index + 6);
		}
	}
}
