/*
 * Links a package id to its package device model and a file model.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package
{
    public interface IProjectDevicePackageFileMapping
    {
        string PackageId { get; }
        IPackageDeviceModel PackageDeviceModel { get; }
        IFileModel FileModel { get; }
    }
}
