/*
 * Contract for a queryable collection of locally stored device package models kept under
 * PackagesPath.
 */
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    /// <summary>
    /// Represents local copies of installed device packages
    /// </summary>
    public interface ILocalDevicePackageCollection : IDevicePackageCollectionQueryContained<IPackageDeviceModel>
    {
        string PackagesPath { get; }

        void Copy(string filename);

        void Delete(IPackageDeviceModel model);

        /// <summary>
        /// Returns the model created for the package file at the given full path.
        /// </summary>
        IPackageDeviceModel AddDevicePackageModel(string fullPath);
    }
}
