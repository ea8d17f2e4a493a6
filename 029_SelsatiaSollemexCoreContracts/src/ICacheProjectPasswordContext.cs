/*
 * A disposable context whose Active flag toggles project password caching.
 */
using System;

namespace Selsatia.Sollemex.Core.Contracts
{
    public interface ICacheProjectPasswordContext : IDisposable
    {
        bool Active { get; set; }
    }
}
