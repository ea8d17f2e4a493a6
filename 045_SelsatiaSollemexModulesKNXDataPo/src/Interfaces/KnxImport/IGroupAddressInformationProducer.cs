using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport
{
    /// <summary>
    /// Turns imported project group addresses into models, either by updating an existing one or by
    /// creating a new one.
    /// </summary>
    public interface IGroupAddressInformationProducer
    {
        /// <summary>
        /// Updates the specified existing group address information.
        /// </summary>
        /// <param name="existingGroupAddressInformation">The existing group address information.</param>
        /// <param name="newImportedKnxGroupAddress">The new imported KNX group address.</param>
        /// <returns><c>True</c> if model was changed, otherwise <c>False</c>.</returns>
        bool Update(IGroupAddressInformationModel existingGroupAddressInformation, KnxProjGroupAddress newImportedKnxGroupAddress);

        /// <summary>
        /// Builds a new model from an imported address that has no existing entry.
        /// </summary>
        IGroupAddressInformationModel Create(KnxProjGroupAddress knxProjGroupAddress);
    }
}
