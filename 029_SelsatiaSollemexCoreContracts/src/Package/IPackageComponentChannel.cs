using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines a component channel.
    /// </summary>
    public interface IPackageComponentChannel : IPackageChannelModel, IPackageSlotRelatedModel
    {
        /// <summary>
        /// Gets the dependency parameter id.
        /// </summary>
        string DependencyParameter { get; }

        /// <summary>
        /// Gets the dependency condition value (string.Empty enables, "#0" invert the parameter value).
        /// </summary>
        string DependencyCondition { get; }

        /// <summary>
        /// Gets the estimated time to configure this channel.
        /// </summary>
        TimeSpan ConfigurationEstimate { get; }
    }
}
