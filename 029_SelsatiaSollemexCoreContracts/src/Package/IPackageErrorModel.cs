using Selsatia.Sollemex.Universal.Types;
using System;

namespace Selsatia.Sollemex.Core.Contracts.Package
{
    /// <summary>
    /// Contains all values defined for one device error (<see cref="IPackageErrorTypesModel"/>).
    /// </summary>
    public interface IPackageErrorModel
    {
        /// <summary>
        /// Gets the id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets the value.
        /// </summary>
        string Value { get; }

        /// <summary>
        /// Gets the action.
        /// </summary>
        string Action { get; }
    }
}
