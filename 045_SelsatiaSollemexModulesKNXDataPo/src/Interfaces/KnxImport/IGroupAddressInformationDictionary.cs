using System.Collections;
using System.Collections.Generic;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport
{
    /// <summary>
    /// A structured dictionary for access of all group addresses
    /// </summary>
    /// <seealso cref="IEnumerable{T}" />
    public interface IGroupAddressInformationDictionary : IEnumerable<KeyValuePair<ushort, IGroupAddressInformationModel>>
    {
        /// <summary>
        /// Keyed by the group address value, so each address maps to at most one model.
        /// </summary>
        IEnumerable<IGroupAddressInformationModel> Values { get; }
        /// <summary>
        /// Looks up a model by address value; check ContainsKey first, as a miss is not defined
        /// here.
        /// </summary>
        IGroupAddressInformationModel this[ushort i] { get; }

        /// <summary>
        /// Determines whether the dictionary contains a value
        /// </summary>
        /// <param name="value"> The value.</param>
        /// <returns>
        /// <c>true</c> if [contains key] [the specified value]; otherwise, <c>false</c>.
        /// </returns>
        bool ContainsKey(ushort value);
    }
}
