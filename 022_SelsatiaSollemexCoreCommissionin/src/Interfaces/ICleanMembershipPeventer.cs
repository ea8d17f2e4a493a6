using System;

namespace Selsatia.Sollemex.Core.Commissioning.Interfaces
{
    /// <summary>
    /// Keeps the automatic device membership cleanup off while it lives; disposing turns it back on.
    /// </summary>
    public interface ICleanMembershipPeventer : IDisposable
    {
    }
}
