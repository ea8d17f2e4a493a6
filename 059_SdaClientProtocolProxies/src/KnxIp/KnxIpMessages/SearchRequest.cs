namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
	/// <summary>
	/// Search request: header and the discovery endpoint HPAI at 6, 14 bytes in all.
	/// </summary>
	public class SearchRequest : Header
	{
		public SearchRequest() : this(ServiceTypeId.SearchRequest)
		{
		}

		protected SearchRequest(ServiceTypeId serviceTypeId) : base(serviceTypeId)
		{
		}

		public HpaIv4 Hpai { get; } = new HpaIv4();

		public override string ToString()
		{
			return $"{ServiceTypeId} DiscoveryEP: {Hpai}";
		}

		protected override int GetDefaultTotalLength()
		{
			return Length + 8;
		}

		public override void FromByteArray(byte[] data)
		{
			base.FromByteArray(data);
			Hpai.FromByteArray(data, Length);
		}

		public override void ToByteArray(byte[] data)
		{
			base.ToByteArray(data);
			Hpai.ToByteArray(data, Length);
		}

		public static bool IsOfType(byte[] data)
		{
			return IsValidHeader(data) && data.Length == Length + 8 && MakeUShort(data, 2) == (ushort)ServiceTypeId.SearchRequest;
		}
	}

	/// <summary>
	/// Extended search request: a search request that may carry search request parameters after the
	/// HPAI; the parameters are not read.
	/// </summary>
	public class SearchRequestExtended : SearchRequest
	{
		public SearchRequestExtended() : base(ServiceTypeId.SearchRequestExtended)
		{
		}

		public new static bool IsOfType(byte[] data)
		{
			return IsValidHeader(data) && data.Length >= Length + 8 && MakeUShort(data, 2) == (ushort)ServiceTypeId.SearchRequestExtended;
		}
	}
}
