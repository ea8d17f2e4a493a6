/*
 * Declares the library of logic node packages. It is initialized with a download folder and a node
 * folder. It looks up node metadata by full type name and version, finds newest versions and
 * available updates, and detects or loads packages missing for file containers. It also adds
 * packages from files or container items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading.Tasks;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Controller.Library;
using Sollemex.LogicModule.Editor.ViewModels;
using LogicModule.Engine.Core;

namespace Sollemex.LogicModule.Editor.Controller
{ 
    public interface INodeLibraryController
    {
        string GetNewestVersion(string fullTypeName);
        NodeMetadata GetNodeMetadata(string fullTypeName, string version);
        INodeMetadataModel GetNodeMetadataModel(string fullTypeName, string version);
        void Initialize(string logicNodesDownloadFolder, string logicNodesFolder);
        bool IsUpdateAvailable(string fullTypeName, string version);
        bool LoadMissingPackages(IEnumerable<IFileContainerModel> fileContainer);
        bool HasMissingNodes(IEnumerable<IFileContainerModel> fileContainer);
        string RelativePathToLogicNodes(string directory);
        Task RescanFiles();
        ObservableCollection<INodeMetadataModel> LogicNodes { get; }
        Task ProcessFilesTask { get; }

        INodeMetadataModel GetNewestNodeMetadataModel(string fullTypeName);
        INodeLibraryControllerExtractZipFilesResult AddNewFiles(IEnumerable<FileInfo> files);
        INodeLibraryControllerExtractZipFilesResult ForceAddFiles(IEnumerable<INodeContainerItem> files);
        string CreateNodePath(INodePackageModel package);
        INodeLibraryControllerExtractZipFilesResult TryAddFiles(IEnumerable<INodeContainerItem> packages);
    }

    /// <summary>
    /// Besides enumerating every per-package result, the result splits them into succeeded and
    /// failed sets, carries a settable flag for whether anything was extracted, and lets
    /// AddPackageInformation append one more package result.
    /// </summary>
    public interface INodeLibraryControllerExtractZipFilesResult : IEnumerable<IExtractZipFileResult<INodeContainerItem>>
    {
        bool AnythingExtracted { get; set; }
        IEnumerable<IExtractZipFileResult<INodeContainerItem>> SucceededPackages { get; }
        IEnumerable<IExtractZipFileResult<INodeContainerItem>> FailedPackages { get; }
        void AddPackageInformation(IExtractZipFileResult<INodeContainerItem> toString);
    }
}
