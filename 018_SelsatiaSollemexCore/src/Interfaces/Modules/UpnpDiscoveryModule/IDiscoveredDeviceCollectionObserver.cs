namespace Selsatia.Sollemex.Core.Interfaces.Modules.UpnpDiscoveryModule
{
    /// <summary>
    /// Keeps the discovered device view models in step with the discovered devices; resolved once
    /// at start.
    /// </summary>
    public interface IDiscoveredDeviceCollectionObserver
    {
    }
}
