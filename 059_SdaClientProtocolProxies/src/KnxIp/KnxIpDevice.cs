/*
 * Holds what discovery learned about one KNX/IP device, along with the local proxy endpoint
 * currently published for it. The stored search response, plain or extended, is what a proxy later
 * clones when it answers discovery requests for the device. Storing either kind refreshes
 * LatestDiscoveryResponse under the same lock. Publishing is not done here: IsPublished reads and
 * changes the state through the IProxyManagement given at construction, and that manager fills in
 * ProxyIpAddress, ProxyIpPort and Info, the only properties that raise PropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Runtime.CompilerServices;
using SdaClientProtocolProxies.KnxIp.KnxIpMessages;

namespace SdaClientProtocolProxies.KnxIp
{
	[Serializable]
	public class KnxIpDevice : INotifyPropertyChanged
	{
		private IProxyManagement _proxyManagement;
		private string _info;
		private uint? _proxyIpPort;
		private IPAddress _proxyIpAddress;
		private bool _optimisticKnx;
		/// <summary>
		/// Guards both stored search responses and the timestamp written together with them.
		/// </summary>
		private object _lock = new object();
		private SearchResponseExtended _originalResponseExtended;
		private SearchResponse _originalResponse;

		internal KnxIpDevice(IProxyManagement proxyManagement, SearchResponse orignalResponse)
		{
			LatestDiscoveryResponse = DateTime.UtcNow;
			_proxyManagement = proxyManagement;
			// Only one of the two response slots is filled here, chosen by the runtime type, so an
			// extended response leaves OriginalResponse null.
			if (orignalResponse is SearchResponseExtended)
			{
				OriginalResponseExtended = (SearchResponseExtended)orignalResponse;
			}
			else
			{
				OriginalResponse = orignalResponse;
			}
			_optimisticKnx = false;
		}

		public override string ToString()
		{
			return string.Format("Name={0}, IP={1}, Port={2}, Svcs={3}, Tcp={4}, OptKnx={5}", Name, IpAddress, KnxIpPort, SupportedServices, SupportsTcp, UsesOptimizedKnx);
		}

		public string Name { get; set; }

		public bool SupportsTunneling { get; set; }

		public bool SupportsKnxIpDevMgmtV2 { get; set; }
		public MacAddress MacAddress { get; set; }

		public IPAddress IpAddress { get; set; }

		public uint KnxIpPort { get; set; }

		public IPAddress ProxyIpAddress
		{
			get { return _proxyIpAddress; }
			set
			{
				_proxyIpAddress = value;
				OnPropertyChanged();
			}
		}

		public uint? ProxyIpPort
		{
			get { return _proxyIpPort; }
			set
			{
				_proxyIpPort = value;
				OnPropertyChanged();
			}
		}

		public string Info
		{
			get { return _info; }
			set
			{
				_info = value;
				OnPropertyChanged();
			}
		}

		public bool UsesOptimizedKnx
		{
			get { return _optimisticKnx; }
			// Unlike the proxy endpoint properties, this setter raises no PropertyChanged.
			set { _optimisticKnx = value; }
		}

		public bool IsPublished
		{
			get { return _proxyManagement.GetProxyState(this); }
			set
			{
				// The manager is only called when the requested state differs from the current
				// one.
				var currentState = _proxyManagement.GetProxyState(this);
				if (value == currentState)
				{
					return;
				}
				_proxyManagement.SetProxyState(this, value);
			}
		}

		public IndividualAddress IndividualAddress { get; set; }

		public DateTime LatestDiscoveryResponse { get; private set; }

		public SearchResponse OriginalResponse
		{
			get
			{
				lock (_lock)
				{
					return _originalResponse;
				}
			}
			internal set 
			{
				lock (_lock)
				{
					LatestDiscoveryResponse = DateTime.UtcNow;
					_originalResponse = value;
				}
			}
		}

		public SearchResponseExtended OriginalResponseExtended
		{
			get
			{
				lock (_lock)
				{
					return _originalResponseExtended;
				}
			}
			internal set
			{
				lock (_lock)
				{
					LatestDiscoveryResponse = DateTime.UtcNow;
					_originalResponseExtended = value;
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// Copied to a local so that a handler removed between the check and the call does not
			// lead to invoking null.
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		public string SupportedServices
		{
			get
			{
				// Joins the service tags with a comma: both flags give "Tun, DevMgmtV2", only the
				// second gives "DevMgmtV2", and neither gives an empty string.
				string sup = string.Empty;
				if (SupportsTunneling)
				{
					sup = "Tun";
				}
				if (SupportsKnxIpDevMgmtV2)
				{
					if (!string.IsNullOrEmpty(sup))
					{
						sup += ", ";
					}
					sup += "DevMgmtV2";
				}
				return sup;
			}
		}

		public string EndPointInfo
		{
			get { return string.Format("{0}:{1}", IpAddress, KnxIpPort); }
		}

		public bool SupportsTcp  { get; set; }
	}
}
