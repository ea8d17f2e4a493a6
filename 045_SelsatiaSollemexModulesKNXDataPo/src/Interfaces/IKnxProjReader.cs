using System.Collections.Generic;

using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// Generic interface to read a GroupAddress project file.
    /// </summary>
    public interface IKnxProjReader
    {
        /// <summary>
        /// Gets the group address style.
        /// </summary>
        ///
        /// <value>
        /// The group address style.
        /// </value>
        GroupAddressStyleEnum GroupAddressStyle { get; }

        /// <summary>
        /// Gets the group addresses.
        /// </summary>
        /// 
        /// <param name="password">   (Optional) The password. </param>
        ///
        /// <returns>
        /// The group addresses.
        /// </returns>
        IList<KnxProjGroupAddress> GetGroupAddresses(string password = "");
    }
}
