using System.Collections.Generic;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    #region IGroupAddressInformationViewModelCollection
    /// <summary>
    ///     Contract for available linkeable address informations
    /// </summary>
    public interface IGroupAddressInformationViewModelCollection : IViewModelCollection<IGroupAddressInformationViewModel>
    {
        /// <summary>
        /// Gets viewmodel by the group address
        /// </summary>
        /// <param name="groupAddress">Group address</param>
        /// <returns>viewmodel or null</returns>
        IGroupAddressInformationViewModel GetByGroupAddressValue(ushort groupAddress);

        /// <summary>
        /// Gets viewmodel by the group address
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>viewmodel</returns>
        IEnumerable<IGroupAddressInformationViewModel> GetByGroupCorrespondingId(IIdObject id);
    }
    #endregion
}
