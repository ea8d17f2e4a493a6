using System;

namespace SdaClientProtocolProxies.KnxIp
{
	[Flags]
	public enum Protocol
	{
		Udp = 1,
		Tcp = 2
	}
}
