namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Models
{
    using Core.Contracts;
    using Core.Contracts.Package;

    /// <summary>
    /// Model mapping project device packages with package file.
    /// </summary>
    public class ProjectDevicePackageFileMapping : SelsatiaDevice.Interfaces.Package.IProjectDevicePackageFileMapping
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectDevicePackageFileMapping"/> class.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <param name="package">The package.</param>
        public ProjectDevicePackageFileMapping(IFileModel file, IPackageDeviceModel package)
        {
            // The package ID is copied once at construction; the package must not be null here,
            // and the ID does not follow later changes to the package.
            this.PackageId = package.PackageId;
            this.FileModel = file;
            this.PackageDeviceModel = package;
        }

        #endregion

        /// <summary>
        /// Gets the package's unique identifier.
        /// </summary>
        /// <value>
        /// The package's unique identifier.
        /// </value>
        public string PackageId { get; }

        /// <summary>
        /// Gets the package device model.
        /// </summary>
        /// <value>
        /// The package device model.
        /// </value>
        public IPackageDeviceModel PackageDeviceModel { get; }

        /// <summary>
        /// Gets the file model.
        /// </summary>
        /// <value>
        /// The file model.
        /// </value>
        public IFileModel FileModel { get; }
    }
}
