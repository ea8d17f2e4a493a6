/*
 * Sorts dropped file paths into node packages and license files and passes each group to its
 * handler. Each path is opened as a zip and classified by its root entries. A manifest.json makes
 * it a node package, and license-like files make it a license bundle whose entries become license
 * and node items. Files that cannot be opened become not-accessible items. TryAddFiles runs the
 * lazy collection to the end, hands node items to the library controller and license streams to
 * the license service, and returns both results together.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using Selsatia.Sollemex.Universal.Logging;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Controller.Container.LogicNodes;
using Sollemex.LogicModule.Editor.Controller.Container.Licenses;
using Sollemex.LogicModule.Editor.Licensing;
using Sollemex.LogicModule.Editor.ViewModels;
using log4net;

namespace Sollemex.LogicModule.Editor.Controller.Container
{
    internal class NodePackageContainerService : INodePackageContainerService
    {
        static readonly ILog Log = EnUsLogManager.GetLogger(typeof(NodePackageContainerService));

        private readonly INodeLibraryController libraryController;
        private readonly IZipFile zipFile;
        private readonly INodePackageModelFactory nodePackageModelFactory;
        private readonly ILicenseModelService licenseService;

        public NodePackageContainerService(INodeLibraryController nodeLibraryController, IZipFile zipFile, INodePackageModelFactory nodePackageFactory, ILicenseModelService licenseService)
        {
            this.licenseService = licenseService;
            this.nodePackageModelFactory = nodePackageFactory;
            this.libraryController = nodeLibraryController;
            this.zipFile = zipFile;
        }

        public INodePackageContainerServiceResult TryAddFiles(IEnumerable<string> fileInfos)
        {
            // ToArray runs the whole lazy collection once, so every file is opened and classified
            // before either handler is called, and both filters below read the same items.
            var nodePackages = CollectPackages(fileInfos).ToArray();
            var result = new NodePackageContainerServiceResult();
            // OfType also drops the null items yielded for undefined files, while not-accessible
            // and damaged items still reach the library controller as node items.
            result.NodeExtractionResult = this.libraryController.TryAddFiles(nodePackages.OfType<INodeContainerItem>());
            // Each license item is opened into a stream here, and the whole array goes to the
            // license service in one call.
            result.AddLicenseResult = this.licenseService.Add(nodePackages.OfType<ILicenseContainerItem>().Select(licenseContainerItem => licenseContainerItem.GetStream()).ToArray());
            return result;
        }

        private static bool IsLicenseCandidate(string fileName)
        {
            // The check is a case-insensitive suffix without a dot, so Key.LIC and Data.xml match,
            // and so does a name like Configxml.
            var endsWith = fileName.ToLower();
            return endsWith.EndsWith("xml") || endsWith.EndsWith("lic");
        }

        private static bool IsNodePackageCandidate(string fileName)
        {
            return fileName.ToLower().EndsWith("zip");
        }

        private class NodePackageContainerServiceResult : INodePackageContainerServiceResult
        {
            public INodeLibraryControllerExtractZipFilesResult NodeExtractionResult { get; set; }
            public ILicenseAddResult AddLicenseResult { get; set; }
        }

        /// <summary>
        /// Runs lazily: nothing is opened until the caller enumerates, and each path is first
        /// classified and then expanded into zero or more items.
        /// </summary>
        private IEnumerable<IContainerItem> CollectPackages(IEnumerable<string> fileNames)
        {
            var containers = fileNames.Select(fileName => new FileInfo(fileName));

            foreach (var fileInfo in containers)
            {
                ContainerTypeEnum type = this.GetTypeOfZipArchive(fileInfo);

                switch (type)
                {
                    case ContainerTypeEnum.LogicNodeContainer:
                        var item = this.TryCreateNodePackageItem(fileInfo);

                        // A node package whose manifest cannot be read or opened yields nothing at
                        // all, not a damaged item.
                        if (item != null)
                        {
                            yield return item;
                        }

                        break;
                    case ContainerTypeEnum.LicenseBundleContainer:
                        // A license bundle can yield several items, one per usable root entry.
                        var items = this.TryCreateItemsFromContainer(fileInfo);

                        foreach (var i in items)
                        {
                            yield return i;
                        }

                        break;
                    case ContainerTypeEnum.Undefined:
                        // just ignore it, giving a feedback is up to the file dialog ui
                        yield return null;
                        break;
                    case ContainerTypeEnum.NotAccessible:
                        yield return new NotAccessibleContainerItem(fileInfo.Name); 
                        break;                    
                }
            }
        }

        private ContainerTypeEnum GetTypeOfZipArchive(FileInfo fileInfo)
        {
            try
            {
                using (Stream fileStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read))
                using (var zip = this.zipFile.Open(fileStream, ZipArchiveMode.Read))
                {
                    // Only root entries count, since any name with a slash lies in a folder, and
                    // manifest.json is matched case-insensitively.
                    var entries = zip.GetEntries(fileName => (fileName.ToLower().Equals("manifest.json") || IsLicenseCandidate(fileName)) && !fileName.Contains("/")).ToArray();

                    // A manifest wins over license files, so an archive holding both is treated as
                    // a node package.
                    if (entries.Any(entry => entry.FileName.ToLower().Equals("manifest.json")))
                    {
                        return ContainerTypeEnum.LogicNodeContainer;
                    }

                    if (entries.Any(entry => IsLicenseCandidate(entry.FileName)))
                    {
                        return ContainerTypeEnum.LicenseBundleContainer;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Info($"{fileInfo} can't be opened. Reason: {ex.Message}");
                // Read and access failures become NotAccessible. Any other exception is logged and
                // then rethrown to the caller.
                if(ex is IOException || ex is UnauthorizedAccessException)
                {
                    return ContainerTypeEnum.NotAccessible;
                }
                throw;
            }

            // Reached when the archive opens but has neither a root manifest nor a root license
            // candidate.
            return ContainerTypeEnum.Undefined;
        }

        /// <summary>
        /// The file and its archive stay open while the caller enumerates, and close only when
        /// enumeration ends or the enumerator is disposed.
        /// </summary>
        private IEnumerable<IContainerItem> TryCreateItemsFromContainer(FileInfo fileInfo)
        {
            using (Stream fileStream = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read))
            using (var containerZip = this.zipFile.Open(fileStream, ZipArchiveMode.Read))
            {
                var entries = containerZip.GetEntries(entry => !entry.Contains("/")); // Archives with directories can be read, but can not be safely extracted. The directories will be ignored.

                foreach (var entry in entries)
                {
                    var entryFileName = entry.FileName;
                    if (entryFileName == null)
                    {
                        continue;
                    }

                    if (IsLicenseCandidate(entryFileName))
                    {
                        yield return new LicenseContainerItem(entry);
                    }
                    else if (IsNodePackageCandidate(entryFileName))
                    {
                        // The entry is opened twice. Manifest parsing uses up the first stream, so
                        // a fresh stream is opened for the archive the item keeps for extraction.
                        using (var nodePackageStream = entry.Open())
                        {
                            var nodePackage = this.TryCreateNodePackage(nodePackageStream);

                            if (nodePackage != null)
                            {
                                var nodePackage2 = this.zipFile.Open(entry.Open(), ZipArchiveMode.Read);
                                yield return new NodeContainerItem(nodePackage, nodePackage2);
                            }
                            else
                            {
                                // A nested zip without a readable manifest becomes a damaged item
                                // named after the entry, so it is still passed on as a node item.
                                yield return new DamagedNodeContainerItem(entry.FileName);
                            }
                        }
                    }
                }
            }
        }


        private NodePackageItem TryCreateNodePackageItem(FileInfo fileInfo)
        {
            try
            {
                Log.Info($"Checking {fileInfo} weather it is container or node package");

                // The file is opened again here, after classification, this time to parse its
                // manifest.
                var nodePackage = this.nodePackageModelFactory.ParseManifestFromZip(fileInfo.FullName);

                if (nodePackage != null)
                {
                    // Prolly small, since we didn't open the underlying zip archive.
                    return new NodePackageItem(nodePackage, fileInfo);
                }
            }
            catch (Exception ex)
            {
                Log.Info($"{fileInfo} can't be opened. Reason: {ex.Message}");

                // Read and access failures give null, which CollectPackages skips. Other
                // exceptions are rethrown.
                if (ex is IOException || ex is UnauthorizedAccessException)
                {
                    return null;
                }
                throw;
            }

            return null;
        }

        private INodePackageModel TryCreateNodePackage(Stream stream)
        {
            return nodePackageModelFactory.ParseManifestFromStream(stream);
        }
    }
}
