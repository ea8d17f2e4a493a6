namespace Selsatia.Sollemex.Core.Contracts.Projects
{
    using Selsatia.Sollemex.Core.Contracts.Package;
    /// <summary>
    /// Checks whether the compatibility of a devices and projecttypes 
    /// </summary>
    public interface ISyriTroCompatibilityValidator
    {
        /// <summary>
        /// checks whether the device is compatible with the active ProjectType
        /// </summary>
        /// <param name="package">the device to check against</param>
        /// <returns>Returns true if the package is compatible</returns>
        bool IsDeviceModelCompatibleToProjectType(IPackageDeviceModel package);
        /// <summary>
        /// checks whether the device is compatible with the active ProjectType
        /// </summary>
        /// <param name="package">the device to check against</param>
        /// <returns>Returns true if the package is compatible</returns>
        bool IsDownloadablePackageModelCompatibleToProjectType(IDownloadablePackage package);
    }
}
