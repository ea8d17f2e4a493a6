using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Defines channel list.
    /// </summary>
    public interface IPackageChannelHostModel
    {
        /// <summary>
        /// Gets package channel models.
        /// </summary>
        /// <value>
        /// The channels.
        /// </value>
        IEnumerable<IPackageChannelModel> Channels { get; }

        /// <summary>
        /// Gets the package channel model dictionary.
        /// </summary>
        /// <value>
        /// The channel dictionary.
        /// </value>
        IDictionary<string, IPackageChannelModel> ChannelDictionary { get; set; }

        /// <summary>
        /// Gets the first package channel model in collection identified by given urn or <c>null</c>.
        /// </summary>
        /// <param name="urn"></param>
        /// <returns></returns>
        IPackageChannelModel GetChannel(string urn);
    }
}
