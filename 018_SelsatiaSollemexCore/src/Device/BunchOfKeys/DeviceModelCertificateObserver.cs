/*
 * Reacts to changed credentials content on physical devices by starting a connection to the
 * matching discovered device. Start wraps every device from the provider in an observed collection
 * that calls OnCertificateChanged when DeviceCredentialsContent changes. The handler parses the
 * content, and only a successful result that carries a MAC is matched against the discovered
 * devices; the Uid of the match is then passed to the connector.
 */
using System;
using System.Linq;
using Autofac;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Device.Credentials;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Device.BunchOfKeys
{
  internal class DeviceModelCertificateObserver : IStartable, IWeakEventListenerHost
  {
    private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(DeviceModelCertificateObserver));
    private readonly Lazy<IDevicesCollectionProvider> provider;
    private readonly IDeviceCredentialsService factory;
    private readonly Lazy<IDiscoveredDeviceCollection> discoveredDevices;
    private readonly Lazy<Sollemex.Core.Security.IDeviceConnector> deviceConnector;
    /// <summary>
    /// Holds the observed collection created in Start; it stays null until Start runs.
    /// </summary>
    private ISynchronizedObservedPropertyCollection<IPhysicalDeviceModel> observer;

    /// <inheritdoc />
    public WeakEventListenerCollection WeakEventListenerCollection { get; } = new WeakEventListenerCollection();

    public DeviceModelCertificateObserver(Lazy<IDevicesCollectionProvider> provider,
                                          IDeviceCredentialsService factory,
                                          Lazy<IDiscoveredDeviceCollection> discoveredDevices,
                                          Lazy<Sollemex.Core.Security.IDeviceConnector> deviceConnector)
    {
      this.provider = provider;
      this.factory = factory;
      this.discoveredDevices = discoveredDevices;
      this.deviceConnector = deviceConnector;
    }

    public void Start() => ObserveAllDevicesAndTheirCertificates();

    private void ObserveAllDevicesAndTheirCertificates()
    {
      observer = SynchronizedObservedPropertyCollectionFactory.CreateStatic(
        provider.Value.GetAllPhysicalDevices(),
        nameof(IPhysicalDeviceModel.DeviceCredentialsContent),
        OnCertificateChanged);
    }

    private void OnCertificateChanged(IPhysicalDeviceModel device)
    {
      var credentials = factory.CreateCredentials(device);
      if (credentials is IDeviceCredentialsWithMac deviceCredentials && 
          DeviceCredentialsResult.Success.Equals(deviceCredentials.Result))
      {
        // The comparison ignores case, so 'a1:b2' and 'A1:B2' style forms match, though their
        // separators must still agree.
        var discoveredDevices = this.discoveredDevices.Value
          .Where(dd => dd.MacAddress.Equals(
            deviceCredentials.MacAddress,
            StringComparison.InvariantCultureIgnoreCase))
          .ToArray();

        if (discoveredDevices.Length > 1)
        {
          var names = discoveredDevices
            .Select(dd => dd.LogicalName)
            .Aggregate((text, name) => $"{text}, {name}");
          Log.Error(
            $"Found multiple devices with the MAC address. '{deviceCredentials.MacAddress}'. " +
            $"Devices: {names}");
        }

        if (discoveredDevices.Any())
        {
          // With duplicates, the first match wins after the error is logged; the returned task is
          // not awaited.
          deviceConnector.Value.ConnectAsync(discoveredDevices.First().Uid);
        }
      }
    }
  }
}
