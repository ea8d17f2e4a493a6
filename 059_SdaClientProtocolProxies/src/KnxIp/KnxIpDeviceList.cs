/*
 * Keeps the discovered devices as an observable list and owns the proxies that publish them
 * locally. A device's IsPublished setter calls back into SetProxyState. That method either creates
 * and publishes a KnxIpProxy from Connection and the settings given here, or removes and disposes
 * the existing one, and writes the outcome into the device's proxy fields. Connection therefore
 * has to be set before any device is published.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net;
using static LibSdaClient.SdaClient;
using SdaClientProtocolProxies.Properties;

namespace SdaClientProtocolProxies.KnxIp
{
	[Serializable]
	public class KnxIpDeviceList : ObservableCollection<KnxIpDevice>, IProxyManagement, IDisposable
	{
		private readonly  Action<string> _addLineToConnectionLog;
		private readonly string _exposePrefix;
		private readonly IConnectionNotifications _connectionNotifications;
		private readonly bool _exposeOnlyOnLocalhost;
		private readonly Action _onConnectionClosed;
		private readonly bool _enableOptimisticCommunication;

		public KnxIpDeviceList(Action<string> addLineToConnectionLog, string exposePrefix, IConnectionNotifications connectionNotifications, bool exposeOnlyOnLocalhost, Action onConnectionClosed, bool enableOptimisticCommunication)
		{
			_addLineToConnectionLog = addLineToConnectionLog;
			_exposePrefix = exposePrefix;
			_connectionNotifications = connectionNotifications;
			_exposeOnlyOnLocalhost = exposeOnlyOnLocalhost;
			_onConnectionClosed = onConnectionClosed;
			_enableOptimisticCommunication = enableOptimisticCommunication;
		}

		#region Implementation of IProxyManagement

		public bool GetProxyState(KnxIpDevice device)
		{
			return _activeProxies.Any(d => d.Device == device);
		}
		#endregion

		public ActiveConnection Connection { get; set; }

		/// <summary>
		/// One entry per published device, matched by reference, since KnxIpDevice overrides
		/// neither Equals nor ==.
		/// </summary>
		private List<KnxIpProxy> _activeProxies = new List<KnxIpProxy>();
		public void SetProxyState(KnxIpDevice device, bool publish)
		{
			var proxy = _activeProxies.FirstOrDefault(d => d.Device == device);
			var currentPublishState = proxy != null;
			if (currentPublishState == publish)
			{
				// state already correct
				return;
			}
			if (currentPublishState)
			{
				// closing proxy
				_activeProxies.Remove(proxy);
				// Clearing these fields raises PropertyChanged for each of the three.
				device.ProxyIpAddress = null;
				device.ProxyIpPort = null;
				device.Info = string.Empty;
				_addLineToConnectionLog(string.Format(Resources.ClosedKnxProxy, device.Name, device.IpAddress, device.IndividualAddress));
				proxy.Dispose();
			}
			else
			{
				// opening proxy
				proxy = new KnxIpProxy(Connection, device, _exposePrefix, _connectionNotifications, _exposeOnlyOnLocalhost, _onConnectionClosed, _enableOptimisticCommunication);
				// Publish binds the local socket, so LocalEndPoint is read only after it. If
				// Publish throws, the proxy is never added and the device keeps its empty proxy
				// fields.
				proxy.Publish();
				device.ProxyIpAddress = proxy.LocalEndPoint.Address;
				device.ProxyIpPort = (uint)proxy.LocalEndPoint.Port;
				device.Info = string.Format("Published on {0}", proxy.LocalEndPoint);
				string loginfo = string.Format(Resources.OpenedKnxProxyFromLocalEndpoint, device.Name, device.IpAddress, device.IndividualAddress,
					proxy.LocalEndPoint);
				if (device.UsesOptimizedKnx)
				{
					loginfo += " (" + Resources.OptimizedKnx + ")";
				}
				_addLineToConnectionLog(loginfo);
				_activeProxies.Add(proxy);
			}
		}

		public void Dispose()
		{
			// Disposes every proxy still active; the device fields are left as they are.
			_activeProxies.ForEach(proxy => proxy.Dispose());
			_activeProxies.Clear();
		}

		public IPEndPoint GetLocalProxyEndpoint(KnxIpDevice device)
		{
			var proxy = _activeProxies.FirstOrDefault(p => p.Device.Equals(device));
			if (proxy == null)
			{
				return null;
			}
			return proxy.LocalEndPoint;
		}

		/// <summary>
		/// Returns false for a device not in this list, and false while its proxy has at least one
		/// open KNX connection. An unpublished device, or a published one with no connection, gives
		/// true.
		/// </summary>
		public bool ShallDeviceBeRemoved(KnxIpDevice device)
		{
			if (!Contains(device))
			{
				return false;
			}
			var proxy = _activeProxies.FirstOrDefault(p => p.Device.Equals(device));
			if (proxy != null)
			{
				if (proxy.IsConnectionOpened)
				{
					return false;
				}
			}
			return true;
		}
	}
}
