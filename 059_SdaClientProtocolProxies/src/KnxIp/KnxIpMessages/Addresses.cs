using System;
using System.Linq;

namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
	/// <summary>KNX individual address: area (4 bits), line (4 bits), device (8 bits).</summary>
	[Serializable]
	public class IndividualAddress
	{
		public IndividualAddress()
		{
		}

		public IndividualAddress(ushort address)
		{
			Address = address;
		}

		public ushort Address { get; set; }

		public override string ToString()
		{
			return $"{Address >> 12}.{(Address >> 8) & 0x0F}.{Address & 0xFF}";
		}
	}

	/// <summary>A six-byte MAC address, shown as 00:11:22:33:44:55.</summary>
	[Serializable]
	public class MacAddress : IComparable
	{
		public MacAddress()
		{
			Bytes = new byte[6];
		}

		public MacAddress(byte[] data, int index)
		{
			Bytes = new byte[6];
			Array.Copy(data, index, Bytes, 0, 6);
		}

		public byte[] Bytes { get; set; }

		public override string ToString()
		{
			return BitConverter.ToString(Bytes).Replace('-', ':');
		}

		public override bool Equals(object obj)
		{
			return obj is MacAddress other && Bytes.SequenceEqual(other.Bytes);
		}

		public override int GetHashCode()
		{
			return ToString().GetHashCode();
		}

		public int CompareTo(object obj)
		{
			return obj is MacAddress other ? string.CompareOrdinal(ToString(), other.ToString()) : -1;
		}
	}
}
