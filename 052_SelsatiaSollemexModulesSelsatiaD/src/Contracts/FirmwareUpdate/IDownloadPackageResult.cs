using System;
using Selsatia.Sollemex.Core.Contracts.Package;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.FirmwareUpdate
{
    /// <summary>
    /// Outcome of a package download: the package on success, else the exception.
    /// </summary>
    public interface IDownloadPackageResult
    {
        bool Success { get; }

        IPackageDeviceModel Package { get; }

        Exception Exception { get; }
    }
}
