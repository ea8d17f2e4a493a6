using Selsatia.Sollemex.Core.Contracts.Package;
using System.Threading.Tasks;

namespace Selsatia.Sollemex.Core.Contracts.DevicePackage
{
    /// <summary>
    /// ILocalDevicePackageCollection defines the operations which can be done
    ///   on the local device package list
    /// </summary>
    public interface ILocalDevicePackageCollection : IDevicePackageCollectionQueryContained<IPackageDeviceModel>
    {
        /// <summary>
        /// Folder where local package files are kept.
        /// </summary>
        string PackagesPath { get; }

        /// <summary>
        /// Adds the file at this path to the local packages.
        /// </summary>
        void Copy(string filename);

        void Delete(IPackageDeviceModel model);

        /// <summary>
        /// Adds a package from a full file path and returns its model.
        /// </summary>
        IPackageDeviceModel AddDevicePackageModel(string fullPath);

        Task InitializeAsync();
    }
}
