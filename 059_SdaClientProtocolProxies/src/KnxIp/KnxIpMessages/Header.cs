using System;

namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
	/// <summary>
	/// KNXnet/IP frame header: header length 6, protocol version 0x10, service type and total length,
	/// both big-endian. Derived frames add their body after it.
	/// </summary>
	public class Header : ICloneable
	{
		public const int Length = 6;
		public const byte ProtocolVersion = 0x10;

		public ServiceTypeId ServiceTypeId;
		public ushort TotalLength;

		public Header(ServiceTypeId serviceTypeId)
		{
			ServiceTypeId = serviceTypeId;
			TotalLength = (ushort)GetDefaultTotalLength();
		}

		public override string ToString()
		{
			return $"{ServiceTypeId}, length {TotalLength}";
		}

		protected virtual int GetDefaultTotalLength()
		{
			return Length;
		}

		public virtual void FromByteArray(byte[] data)
		{
			ServiceTypeId = (ServiceTypeId)MakeUShort(data, 2);
			TotalLength = MakeUShort(data, 4);
		}

		public virtual void ToByteArray(byte[] data)
		{
			data[0] = Length;
			data[1] = ProtocolVersion;
			SetUShort((ushort)ServiceTypeId, data, 2);
			SetUShort(TotalLength, data, 4);
		}

		/// <summary>
		/// A deep copy made through the frame's bytes, so changing the copy leaves this frame as it is.
		/// </summary>
		public object Clone()
		{
			var copy = (Header)Activator.CreateInstance(GetType());
			copy.FromByteArray((byte[])this);
			return copy;
		}

		public static explicit operator byte[](Header header)
		{
			var data = new byte[header.TotalLength];
			header.ToByteArray(data);
			return data;
		}

		/// <summary>
		/// True for a frame with a KNXnet/IP header whose total length is the frame's length.
		/// </summary>
		public static bool IsValidHeader(byte[] data)
		{
			return data != null && data.Length >= Length && data[0] == Length && data[1] == ProtocolVersion &&
			       MakeUShort(data, 4) == data.Length;
		}

		public static bool TryGetServiceTypeId(byte[] data, out ServiceTypeId serviceTypeId)
		{
			serviceTypeId = 0;
			if (!IsValidHeader(data) || !Enum.IsDefined(typeof(ServiceTypeId), MakeUShort(data, 2)))
			{
				return false;
			}
			serviceTypeId = (ServiceTypeId)MakeUShort(data, 2);
			return true;
		}

		public static string TryGetServiceTypeIdAsString(byte[] data)
		{
			if (TryGetServiceTypeId(data, out var serviceTypeId))
			{
				return serviceTypeId.ToString();
			}
			return data != null && data.Length >= 4 ? $"0x{MakeUShort(data, 2):X4}" : "?";
		}

		public static ushort MakeUShort(byte[] data, int index)
		{
			return (ushort)((data[index] << 8) | data[index + 1]);
		}

		public static void SetUShort(ushort value, byte[] data, int index)
		{
			data[index] = (byte)(value >> 8);
			data[index + 1] = (byte)value;
		}
	}
}
