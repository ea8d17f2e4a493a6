using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a component channel.
    /// </summary>
    public interface IPackageComponentChannelRef : IPackageChannelRefModel
    {
        /// <summary>
        /// Gets the estimated time to configure this channel ref.
        /// </summary>
        TimeSpan ConfigurationEstimate { get; }
    }
}
