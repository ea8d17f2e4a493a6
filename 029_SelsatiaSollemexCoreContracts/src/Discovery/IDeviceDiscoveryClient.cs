using System;
using System.Collections.Generic;
using System.Net;

namespace Selsatia.Sollemex.Core.Contracts.Discovery
{
  /// <summary>
  /// SSDP client; dispose it to release the socket, and call Start before searching or no replies
  /// are heard.
  /// </summary>
  public interface IDeviceDiscoveryClient : IDisposable
  {
    /// <summary>
    /// Raised when an asynchronous <see cref="IDeviceDiscoveryClient.SendSearch(System.Net.IPAddress)"/> operation completes
    /// </summary>
    event EventHandler<IDeviceDiscoveryEventArgs> DiscoveryNotificationEvent;

    /// <summary>
    /// A enumeration of all network adapter ip addresses in the device that allows multicasting
    /// </summary>
    IEnumerable<IPAddress> NetworkadapterAddresses { get; }

    /// <summary>
    /// Are we listening for responses?
    /// </summary>
    bool Started { get; }

    /// <summary>
    /// Start listening for ssdp:alive, ssdp:update, ssdp:byebye responses to msearches
    /// </summary>
    void Start();

    /// <summary>
    /// Stop listening, and close the socket
    /// </summary>
    void Stop();

    /// <summary>
    /// Sends an mutlicast search request.
    /// Each discovered device that matches the search may then send back a unicast msearch response.
    /// </summary>
    void SendSearch(IPAddress address = null);
  }
}
