using System.Collections.Generic;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Returns a <see cref="IPackageErrorModel"/> for a <see cref="SelsatiaDeviceErrorType"/> value.
    /// </summary>
    public interface IPackageErrorTypesModel
    {
        /// <summary>
        /// The corresponding <see cref="IPackageDeviceModel"/>.
        /// </summary>
        string PackageId { get; }

        /// <summary>
        /// Gets the error type model by enumeration type.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <returns></returns>
        IPackageErrorTypeModel this[SelsatiaDeviceErrorType id] { get; }

        /// <summary>
        /// Enumerates all error for this package.
        /// </summary>
        /// <returns></returns>
        IEnumerator<IPackageErrorTypeModel> GetEnumerator();
    }
}
