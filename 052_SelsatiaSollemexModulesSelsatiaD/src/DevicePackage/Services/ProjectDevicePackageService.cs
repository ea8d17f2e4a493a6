/*
 * Reads, adds and deletes device packages held as file models in a project's package collection in
 * the repository. Adding first checks by package id whether the project already holds the package.
 * If not, it reads a reduced archive from the package's file path on a worker thread, waits for it
 * and stores its bytes in a new file model. Reading back works the other way: the repository
 * stream of a file model is wrapped in an in-memory file and handed to the package factory.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.DevicePackage.Services
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Contracts.Utilities;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts.Package;
    using IProjectDevicePackageService = Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package.IProjectDevicePackageService;
    using Selsatia.Sollemex.Universal.Collections;
    using Selsatia.Sollemex.Universal.Helper;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Types;

    using JetBrains.Annotations;

    /// <summary>
    /// Stores device packages as file models in the project's package collection, reduced to the
    /// plugin description and the obvobex entries.
    /// </summary>
    public class ProjectDevicePackageService : IProjectDevicePackageService
    {
        /// <summary>
        /// A file is kept if either filter matches: the exact description file name, or any path
        /// under "obvobex/".
        /// </summary>
        private static readonly Func<string, bool>[] ObvobexFileFilters = {
            fileName =>
                fileName.Equals(
                    "DevicePluginDescription.xml",
                    StringComparison.InvariantCultureIgnoreCase),
            fileName =>
                fileName.StartsWith(
                    "obvobex/",
                    StringComparison.CurrentCultureIgnoreCase)
        };

        private readonly IPackageFactory packageFactory;

        private readonly IMemoryFileFactory memoryFileFactory;

        public ProjectDevicePackageService(IPackageFactory packageFactory, IMemoryFileFactory memoryFileFactory)
        {
            this.packageFactory = packageFactory;
            this.memoryFileFactory = memoryFileFactory;
        }

        public IObservableCollection<IFileModel> Read(IProjectModel project, IRepository repository)
        {
            // Returns the observable child collection of the project's package collection.
            // ProjectDevicePackageCollectionService observes this collection for changes.
            return repository.GetChildCollection<IFileModel>(project, CollectionId.ProjectPackageCollection);
        }

        public void AddPackage(IProjectModel project, IPackageDeviceModel package, IRepository repository)
        {
            this.Add(project, package, repository);
        }

        public void DeletePackage(IProjectModel project, IPackageDeviceModel package, IRepository repository)
        {
            // Parses each stored file into a package until one has the wanted id, then deletes
            // only that file and stops. Files whose package cannot be built are skipped, and if
            // nothing matches, nothing is deleted.
            foreach (var pack in this.Read(project, repository).Select(file => new { File = file, Package = this.GetPackageFromFile(file, repository) }))
            {
                if (pack.Package?.PackageId == package.PackageId)
                {
                    this.DeletePackage(pack.File, repository);
                    return;
                }
            }
        }

        public void DeletePackage(IFileModel fileModel, IRepository repository)
        {
            repository.Delete(fileModel);
        }

        public IPackageDeviceModel GetPackageFromFile([NotNull]IFileModel file, [NotNull]IRepository repository)
        {
            // Returns null when the repository has no stream for the file's URI. Otherwise the
            // package factory builds the device from the in-memory archive.
            var archiveFile = this.CreateZipFromFileModel(file, repository);
            return archiveFile is null ? null : this.packageFactory.CreateDevice(archiveFile, null);
        }

        private Universal.Interfaces.Helper.IFileAccess CreateZipFromFileModel([NotNull] IFileModel fileModel, [NotNull] IRepository repository)
        {
            var stream = repository.GetFileStream(fileModel.Id.UriString);
            if (stream == null)
            {
                return null;
            }
            
            return this.memoryFileFactory.Create(stream, null);
        }

        private string GetPackageIdFromDeviceArchive(IFileModel file, IRepository repository) => this.GetPackageFromFile(file, repository)?.PackageId;

        private bool ProjectContainsPackage(IProjectModel project, IPackageDeviceModel package, IRepository repository)
        {
            var packages = this.Read(project, repository);
            // A null collection, or files that yield no package, count as not containing it.
            // SingleOrDefault throws if two stored files carry the same package id.
            var archive = packages?.SingleOrDefault(ifa => this.GetPackageIdFromDeviceArchive(ifa, repository)?.Equals(package.PackageId) ?? false);
            return archive != null;
        }

        private Task<MemoryArchiveFile> ReadReducedPackageFile(IPackageDeviceModel package)
        {
            return Task.Run(() =>
                {
                    // Only entries accepted by ObvobexFileFilters are read. The as cast gives null
                    // if the factory returns a different file type.
                    return this.memoryFileFactory.Create(
                            package.FilePath,
                            fileName => ObvobexFileFilters.Any(filter => filter(fileName)))
                        as MemoryArchiveFile;
                });
        }

        private void Add(IProjectModel project, IPackageDeviceModel package, IRepository repository)
        {
            // The id check makes adding the same package twice a no-op.
            if (this.ProjectContainsPackage(project, package, repository))
            {
                return;
            }

            var archives = new FileModel(IdObject.CreateNewId(project, CollectionId.ProjectPackageCollection))
                               {
                                   Data = this.ReadReducedPackageFile(package).Result?.ToByteArray()
                               };
            repository.Create<IFileModel>(archives);
        }
    }
}
