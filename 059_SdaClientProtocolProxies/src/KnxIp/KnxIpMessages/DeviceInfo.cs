using System;
using System.Linq;
using System.Net;
using System.Text;

namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
	[Flags]
	public enum DeviceStatus : byte
	{
		None = 0x00,
		ProgMode = 0x01
	}

	/// <summary>
	/// Device information DIB, 54 bytes: length, type 1, KNX medium, device status, individual address,
	/// project installation id, serial number (6), routing multicast address (4), MAC address (6) and a
	/// friendly name of 30 ISO 8859-1 characters, zero padded.
	/// </summary>
	public class DeviceInfo
	{
		public const byte Length = 54;
		public const byte DibType = 0x01;
		private const int NameLength = 30;

		public int StructureLength = Length;
		public byte KnxMedium;
		public DeviceStatus Status;
		public IndividualAddress IndividualAddress = new IndividualAddress();
		public ushort ProjectInstallationId;
		public byte[] SerialNumber = new byte[6];
		public IPAddress MulticastAddress = IPAddress.Any;
		public MacAddress MacAddress = new MacAddress();
		public string DeviceFriendlyName = string.Empty;

		public override string ToString()
		{
			return $"Device '{DeviceFriendlyName}' IA {IndividualAddress}, MAC {MacAddress}, Status {Status}";
		}

		public void FromByteArray(byte[] data, int index)
		{
			StructureLength = data[index];
			KnxMedium = data[index + 2];
			Status = (DeviceStatus)data[index + 3];
			IndividualAddress = new IndividualAddress(Header.MakeUShort(data, index + 4));
			ProjectInstallationId = Header.MakeUShort(data, index + 6);
			SerialNumber = data.Skip(index + 8).Take(6).ToArray();
			MulticastAddress = new IPAddress(data.Skip(index + 14).Take(4).ToArray());
			MacAddress = new MacAddress(data, index + 18);
			DeviceFriendlyName = Encoding.GetEncoding("ISO-8859-1").GetString(data, index + 24, NameLength).TrimEnd('\0');
		}

		public void ToByteArray(byte[] data, int index)
		{
			data[index] = (byte)StructureLength;
			data[index + 1] = DibType;
			data[index + 2] = KnxMedium;
			data[index + 3] = (byte)Status;
			Header.SetUShort(IndividualAddress.Address, data, index + 4);
			Header.SetUShort(ProjectInstallationId, data, index + 6);
			SerialNumber.CopyTo(data, index + 8);
			MulticastAddress.GetAddressBytes().CopyTo(data, index + 14);
			MacAddress.Bytes.CopyTo(data, index + 18);
			var name = Encoding.GetEncoding("ISO-8859-1").GetBytes(DeviceFriendlyName ?? string.Empty);
			Array.Clear(data, index + 24, NameLength);
			Array.Copy(name, 0, data, index + 24, Math.Min(name.Length, NameLength));
		}
	}
}
