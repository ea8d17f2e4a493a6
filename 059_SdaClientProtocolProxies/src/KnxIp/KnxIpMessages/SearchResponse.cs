using System.Collections.Generic;
using System.Linq;

namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
	/// <summary>
	/// Search response: header, control endpoint HPAI at 6, device information DIB at 14, then further
	/// DIBs, among them the supported service families. DIBs of other types are kept as they came.
	/// </summary>
	public class SearchResponse : Header
	{
		private readonly List<byte[]> _otherDibs = new List<byte[]>();

		public SearchResponse() : this(ServiceTypeId.SearchResponse)
		{
		}

		protected SearchResponse(ServiceTypeId serviceTypeId) : base(serviceTypeId)
		{
		}

		public HpaIv4 Hpai { get; } = new HpaIv4();

		public DeviceInfo DeviceInfo { get; } = new DeviceInfo();

		public List<SupportedServiceFamily> SupportedServiceFamilies { get; } = new List<SupportedServiceFamily>();

		public override string ToString()
		{
			return $"{ServiceTypeId} ControlEP: {Hpai}, {DeviceInfo}, Svcs: {string.Join(" ", SupportedServiceFamilies)}";
		}

		protected override int GetDefaultTotalLength()
		{
			return Length + 8 + DeviceInfo.StructureLength + 2;
		}

		public override void FromByteArray(byte[] data)
		{
			base.FromByteArray(data);
			Hpai.FromByteArray(data, Length);
			DeviceInfo.FromByteArray(data, Length + 8);
			SupportedServiceFamilies.Clear();
			_otherDibs.Clear();
			// a DIB starts with its length and its type
			for (int index = Length + 8 + data[Length + 8]; index + 1 < data.Length && data[index] >= 2; index += data[index])
			{
				if (data[index + 1] == SupportedServiceFamily.DibType)
				{
					for (int i = index + 2; i + 1 < index + data[index]; i += 2)
					{
						SupportedServiceFamilies.Add(new SupportedServiceFamily { Family = (ServiceFamily)data[i], Version = data[i + 1] });
					}
				}
				else
				{
					_otherDibs.Add(data.Skip(index).Take(data[index]).ToArray());
				}
			}
		}

		public override void ToByteArray(byte[] data)
		{
			base.ToByteArray(data);
			Hpai.ToByteArray(data, Length);
			DeviceInfo.ToByteArray(data, Length + 8);
			int index = Length + 8 + DeviceInfo.StructureLength;
			data[index] = (byte)(2 + 2 * SupportedServiceFamilies.Count);
			data[index + 1] = SupportedServiceFamily.DibType;
			index += 2;
			foreach (var family in SupportedServiceFamilies)
			{
				data[index++] = (byte)family.Family;
				data[index++] = family.Version;
			}
			foreach (var dib in _otherDibs)
			{
				dib.CopyTo(data, index);
				index += dib.Length;
			}
		}

		public static bool IsOfType(byte[] data)
		{
			return IsOfType(data, ServiceTypeId.SearchResponse);
		}

		protected static bool IsOfType(byte[] data, ServiceTypeId serviceTypeId)
		{
			return IsValidHeader(data) && data.Length >= Length + 8 + DeviceInfo.Length + 2 &&
			       MakeUShort(data, 2) == (ushort)serviceTypeId && data[Length + 8] == DeviceInfo.Length;
		}
	}

	/// <summary>Extended search response: laid out as the search response.</summary>
	public class SearchResponseExtended : SearchResponse
	{
		public SearchResponseExtended() : base(ServiceTypeId.SearchResponseExtended)
		{
		}

		public new static bool IsOfType(byte[] data)
		{
			return IsOfType(data, ServiceTypeId.SearchResponseExtended);
		}
	}

	/// <summary>One entry of the supported service families DIB: family and version.</summary>
	public class SupportedServiceFamily
	{
		public const byte DibType = 0x02;

		public ServiceFamily Family;
		public byte Version;

		public override string ToString()
		{
			return $"{Family} v{Version}";
		}
	}
}
