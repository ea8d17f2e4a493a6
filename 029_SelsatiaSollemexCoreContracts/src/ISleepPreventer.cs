using System;

namespace Selsatia.Sollemex.Core.Contracts
{
    /// <summary>
    /// Keeps the computer awake until disposed.
    /// </summary>
    public interface ISleepPreventer : IDisposable
    {
    }
}
