// Stand-in for LibSdaClient (remote-access relay client): name resolution in the connector's network. The
// stand-in's connector is this machine: the empty name (the connector itself) is its loopback address.
using System;
using System.Net;

namespace LibSdaClient
{
	public class DnsResolver : IDisposable
	{
		public IPAddress[] GetHostByNameSync(string hostName, uint timeout)
		{
			if (string.IsNullOrEmpty(hostName))
			{
				return new[] { SdaClient.ConnectorAddress };
			}
			try
			{
				return Dns.GetHostAddresses(hostName);
			}
			catch (Exception)
			{
				return null;
			}
		}

		public void Dispose()
		{
		}
	}
}
