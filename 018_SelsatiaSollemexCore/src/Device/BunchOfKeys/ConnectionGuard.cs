/*
 * Marks device ids as having a connection attempt under way, in a static dictionary shared by
 * every instance: constructing a guard with an id adds an entry, Dispose removes one, and
 * ConnectionAttemptInProgress checks whether any are left.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Security;

namespace Selsatia.Sollemex.Core.Device.BunchOfKeys
{
  internal class ConnectionGuard : IConnectionGuard
  {
    /// <summary>
    /// Two live guards for one id add two entries, so the id reads as in progress until both are
    /// disposed.
    /// </summary>
    private static readonly ConcurrentDictionary<string, IList<string>> ConnectionAttempts =
      new ConcurrentDictionary<string, IList<string>>();

    private readonly string guardedDeviceId;

    public ConnectionGuard(string guardedDeviceId) : this()
    {
      this.guardedDeviceId = guardedDeviceId;
      Add(guardedDeviceId);
    }

    public ConnectionGuard() { }

    /// <inheritdoc />
    public bool ConnectionAttemptInProgress(string deviceId) =>
      ConnectionAttempts.GetOrAdd(deviceId, _ => new List<string>()).Any(g => g == deviceId);

    /// <inheritdoc />
    public void Dispose()
    {
      if (ConnectionAttempts.TryGetValue(guardedDeviceId, out var guids))
        guids.Remove(guardedDeviceId);
    }

    private void Add(string deviceId) =>
      ConnectionAttempts.GetOrAdd(deviceId, _ => new List<string>()).Add(deviceId);
  }
}
