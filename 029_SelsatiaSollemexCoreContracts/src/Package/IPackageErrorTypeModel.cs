using System;
using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Contains the description for a certain error enumeration value.
    /// </summary>
    public interface IPackageErrorTypeModel
    {
        /// <summary>
        /// Type of context.
        /// </summary>
        SelsatiaDeviceErrorType Type { get; }

        /// <summary>
        /// Gets the <see cref="IPackageErrorModel"/> associated with the id.
        /// </summary>
        /// <param name="id">The error identifer.</param>
        /// <returns>The error model.</returns>
        IPackageErrorModel this[string id] { get; }

        /// <summary>
        /// Gets the enumerator for all available errors.
        /// </summary>
        /// <returns></returns>
        IEnumerator<IPackageErrorModel> GetEnumerator();
    }
}
