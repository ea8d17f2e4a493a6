namespace SdaClientProtocolProxies.KnxIp.KnxIpMessages
{
	/// <summary>KNXnet/IP service type identifiers.</summary>
	public enum ServiceTypeId : ushort
	{
		SearchRequest = 0x0201,
		SearchResponse = 0x0202,
		DescriptionRequest = 0x0203,
		DescriptionResponse = 0x0204,
		ConnectRequest = 0x0205,
		ConnectResponse = 0x0206,
		ConnectionStateRequest = 0x0207,
		ConnectionStateResponse = 0x0208,
		DisconnectRequest = 0x0209,
		DisconnectResponse = 0x020A,
		SearchRequestExtended = 0x020B,
		SearchResponseExtended = 0x020C,
		DeviceConfigurationRequest = 0x0310,
		DeviceConfigurationAck = 0x0311,
		TunnellingRequest = 0x0420,
		TunnellingAck = 0x0421,
		RoutingIndication = 0x0530,
		SecureWrapper = 0x0950,
		TimerNotify = 0x0955
	}

	/// <summary>KNXnet/IP status and error codes.</summary>
	public enum ErrorCodes : byte
	{
		NoError = 0x00,
		HostProtocolType = 0x01,
		VersionNotSupported = 0x02,
		SequenceNumber = 0x04,
		ConnectionId = 0x21,
		ConnectionType = 0x22,
		ConnectionOption = 0x23,
		NoMoreConnections = 0x24,
		DataConnection = 0x26,
		KnxConnection = 0x27,
		TunnellingLayer = 0x29
	}

	public enum ConnectionType : byte
	{
		DeviceMgmtConnection = 0x03,
		TunnelConnection = 0x04
	}

	public enum KnxLayer : byte
	{
		LinkLayer = 0x02,
		Raw = 0x04,
		BusMonitor = 0x80
	}

	public enum HostProtocol : byte
	{
		Ipv4Udp = 0x01,
		Ipv4Tcp = 0x02
	}

	/// <summary>Service family identifiers of the supported service families DIB.</summary>
	public enum ServiceFamily : byte
	{
		Core = 0x02,
		IpDevMgmt = 0x03,
		Tunneling = 0x04,
		Routing = 0x05
	}
}
