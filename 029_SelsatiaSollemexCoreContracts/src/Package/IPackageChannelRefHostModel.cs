using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines channel reference list.
    /// </summary>
    public interface IPackageChannelRefHostModel
    {
        /// <summary>
        /// Gets the channel reference dictionary.
        /// </summary>
        /// <value>
        /// The channel reference dictionary.
        /// </value>
        IDictionary<string, IPackageChannelRefModel> ChannelRefDictionary { get; set; }

        /// <summary>
        /// Gets the package channel reference model by reference urn.
        /// </summary>
        /// <param name="referenceUrn">The reference urn.</param>
        /// <returns>The package slot model or <c>null</c>.</returns>
        IPackageChannelRefModel GetChannelRefByReferenceUrn(string referenceUrn);
    }
}
