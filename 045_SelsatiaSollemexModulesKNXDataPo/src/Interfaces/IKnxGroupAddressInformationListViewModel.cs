using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces
{
    /// <summary>
    /// Used to provide group addresses in the application
    /// </summary>
    public interface IKnxGroupAddressInformationListViewModel
    {
        /// <summary>
        /// Command to import a KNX project
        /// </summary>
        RelayCommand ImportKnxCommand { get; }

        /// <summary>
        /// Current import operation
        /// </summary>
        IKnxProjImport ImportKnxOperation { get; }

        /// <summary>
        /// Sets the hints shown while loading
        /// </summary>
        void SetHintsForLoading();
    }
}
