namespace SdaClientProtocolProxies.KnxIp
{
	/// <summary>
	/// Publishes a discovered device through a local proxy, or closes that proxy.
	/// </summary>
	public interface IProxyManagement
	{
		bool GetProxyState(KnxIpDevice device);

		void SetProxyState(KnxIpDevice device, bool publish);
	}
}
