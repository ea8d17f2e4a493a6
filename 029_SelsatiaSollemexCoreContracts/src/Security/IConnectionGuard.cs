/*
 * Answers whether a connection attempt is running for a device id; disposable.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts.Security
{
   public interface IConnectionGuard : IDisposable
   {
      bool ConnectionAttemptInProgress(string deviceId);
   }
}
