// Stand-in for LibSdaClient (remote-access relay client): what the relay tells of a service (a connector).
using System;

namespace LibSdaClient
{
	public class ServiceInfo
	{
		public string ServiceId { get; set; }
		public string DisplayName { get; set; }
		public string Description { get; set; }
		public string ExternalIpAddress { get; set; }
		public string LocalIpAddress { get; set; }
		public string Location { get; set; }
		public string ServiceVersion { get; set; }
		public bool IsOnline { get; set; }
		public DateTime LastConnectionChange { get; set; }
	}
}
