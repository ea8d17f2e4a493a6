/*
 * Regenerates a logic device's commissioning data: it finds the logic application and the device's
 * tile, cleans up orphaned root files, builds and splits the device's logic graphs, and writes a
 * table of contents (ToC) as a UTF-8 root file. The ToC lists the graphs and the assembly zips the
 * graphs need. On disk the ToC stores application-relative URIs, and in memory it holds URIs
 * combined with the application URI. Before the graphs are split, node descriptions that point to
 * an unknown file container are repointed to a known container with the same package name, and the
 * corrected node models are saved.
 */
namespace Sollemex.LogicModule.Editor
{
  using System;
  using Selsatia.Sollemex.Universal.Types;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.IO;
  using System.Linq;
  using System.Web.Script.Serialization;

  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Commissioning;
  using Selsatia.Sollemex.Core.Contracts.Device;
  using Selsatia.Sollemex.Universal.Logging;

  using Sollemex.LogicModule.Editor.Contracts.Public;
  using Sollemex.LogicModule.Editor.Controller;
  using Sollemex.LogicModule.Editor.Models;

  using log4net;

  using global::LogicModule.Engine.Core.LogicPageModel;

  public class LogicModuleCommissioningPlugin : ICommissioningPlugIn
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(LogicModuleCommissioningPlugin));

        private readonly ICurrentProjectProvider currentProjectProvider;

        private readonly ILogicEditorRepositoryService logicEditorRepositoryService;

        private readonly INodeLibraryController nodeLibraryController;

        private readonly IGraphController graphController;

        public LogicModuleCommissioningPlugin(IGraphController graphController, ICurrentProjectProvider currentProjectProvider, ILogicEditorRepositoryService logicEditorRepositoryService, INodeLibraryController nodeLibraryController)
        {
            this.graphController = graphController;
            this.currentProjectProvider = currentProjectProvider;
            this.logicEditorRepositoryService = logicEditorRepositoryService;
            this.nodeLibraryController = nodeLibraryController;
        }

        /// <summary>
        /// Call order matters: orphaned root files are removed and a dangling ToC link is cleared
        /// first, so that the ToC is later read from, or created for, an existing root file. The
        /// result lists every graph and assembly zip URI plus the root file with true, and the
        /// application URI with false. A device with no tile yields an empty result. First() throws
        /// if the project has no logic application or that application has no logic model.
        /// </summary>
        public GenerationResult GenerateData(IPhysicalDeviceModel device, IRepository repository)
        {
            var application = repository.GetCollection<IApplicationModel>(
                    IdObject.GetChildCollectionUri(
                        this.currentProjectProvider.GetCurrentProjectId().UriString,
                        QualifiedName.Applications))
                .First(x => x.Type == ApplicationType.Logic);

            var logicDevice = repository.GetChildren<ILogicModel>(application, QualifiedName.Logic).First();

            var deviceTiles = repository.GetChildren<DeviceTileModel>(logicDevice, QualifiedName.DeviceTiles).ToList();
            var deviceTile = deviceTiles.FirstOrDefault(tile => tile.DeviceId == device.Id.Id);
            if (deviceTile == null)
            {
                return new GenerationResult(new List<Tuple<string, bool>>());
            }

            var rootFiles = repository.GetChildren<FileModel>(application, QualifiedName.Roots).ToList();
            // Only root files that no tile of this logic model references are deleted, so this
            // device's own root file is kept. The list still holds the deleted entries, which the
            // next call never matches.
            this.TidyUpRootFiles(repository, deviceTiles, rootFiles);
            RemoveLinkToMissingRootFile(deviceTile, rootFiles);

            var rootsUri = IdObject.GetChildCollectionUri(application.Id.UriString, QualifiedName.Roots);

            var logicPages = repository.GetChildren<LogicPageModel>(logicDevice, QualifiedName.LogicPages).ToArray();
            // Only the device's pages feed the graph, but the repair below receives all pages of
            // the logic model.
            var graph = this.graphController.CreateGraphsForCommissioning(
                repository,
                logicPages.Where(p => p.DeviceId == device.Id.Id));

            var assemblyZipUris = new Collection<string>();
            var knownAssemblyZips = CreateKnownAssemblyZipDictionary(application, repository);
            this.RepairFileContainerReferences(logicPages, knownAssemblyZips, graph, repository);

            // SplitGraphs is handed an empty collection and fills it with container IDs. Each ID
            // it adds must be a key of knownAssemblyZips, otherwise the indexer on the next line
            // throws KeyNotFoundException.
            var graphs = this.graphController.SplitGraphs(graph, assemblyZipUris, knownAssemblyZips);
            var assemblyZips = assemblyZipUris.Distinct().Select(x => knownAssemblyZips[x]).ToList();

            var toc = CreateTableOfContents(deviceTile.TableOfContentsId, repository, rootsUri, application.Id.Uri);
            // This runs before toc.Graphs is overwritten, so UpdateRepository still sees the
            // graphs from the previous ToC next to the new split graphs.
            this.graphController.UpdateRepository(toc.Graphs, graphs, repository, application.Id.UriString);

            toc.Graphs = graphs.Select(x => x.Key).ToList();
            toc.AssemblyZips = assemblyZips;

            var tocString = TocToString(toc, new JavaScriptSerializer().Serialize);

            var rootFileModel = GenerateRootFileModel(deviceTile, rootsUri, tocString);
            UpdateRoot(deviceTile, repository, rootFileModel);

            var generatedFiles = GetUsedFiles(toc).Select(uri => new Tuple<string, bool>(uri, true)).ToList();
            generatedFiles.Add(new Tuple<string, bool>(rootFileModel.Id.UriString, true));
            generatedFiles.Add(new Tuple<string, bool>(application.Id.UriString, false));

            return new GenerationResult(generatedFiles);
        }

        public bool CanGenerateData(IPhysicalDeviceModel device)
        {
            return device.SystemType == SystemTypeEnum.Logic;
        }

        /// <summary>
        /// The graph and zip URIs are rewritten to application-relative form only for the duration
        /// of serialize. The finally block puts the absolute URIs back even when serialization
        /// throws, so the caller's ToC is never left in the rewritten state. Each backup map is
        /// keyed by the relative URI so the restore can look up the URI an item currently holds.
        /// </summary>
        internal static string TocToString(TableOfContents tableOfContents, Func<TableOfContents, string> serialize)
        {
            var graphBackup = new Dictionary<Uri, Uri>();
            var fileContainerBackup = new Dictionary<Uri, Uri>();
            try
            {
                foreach (var graph in tableOfContents.Graphs)
                {
                    var applicationRelativeUri = GetApplicationsRelativeUri(graph.Uri);
                    graphBackup[applicationRelativeUri] = graph.Uri;
                    graph.Uri = applicationRelativeUri;
                }

                foreach (var assemblyZip in tableOfContents.AssemblyZips)
                {
                    var applicationRelativeUri = GetApplicationsRelativeUri(assemblyZip.Uri);
                    fileContainerBackup[applicationRelativeUri] = assemblyZip.Uri;
                    assemblyZip.Uri = applicationRelativeUri;
                }

                return serialize.Invoke(tableOfContents);
            }
            finally
            {
                foreach (var graph in tableOfContents.Graphs)
                {
                    // An item that was never rewritten has no entry in the map and keeps its URI.
                    if (graphBackup.TryGetValue(graph.Uri, out var oldUri))
                    {
                        graph.Uri = oldUri;
                    }
                }

                foreach (var assemblyZip in tableOfContents.AssemblyZips)
                {
                    if (fileContainerBackup.TryGetValue(assemblyZip.Uri, out var oldUri))
                    {
                        assemblyZip.Uri = oldUri;
                    }
                }
            }
        }

        /// <summary>
        /// This is the inverse of TocToString: each stored relative URI is prefixed with the
        /// application URI. For example, application "apps/a1" and stored "graphs/g1" give
        /// "apps/a1/graphs/g1".
        /// </summary>
        internal static TableOfContents ParseTableOfContents(Uri applicationUri, string toc)
        {
            // deserialize the toc
            var tableOfContents = new JavaScriptSerializer().Deserialize<TableOfContents>(toc);

            foreach (var graph in tableOfContents.Graphs)
            {
                graph.Uri = CombineUris(applicationUri, graph.Uri);
            }

            foreach (var assemblyZip in tableOfContents.AssemblyZips)
            {
                assemblyZip.Uri = CombineUris(applicationUri, assemblyZip.Uri);
            }

            return tableOfContents;
        }

        /// <summary>
        /// Graph URIs are de-duplicated here because several graph entries can share one file. Zip
        /// URIs are not, because they come from the already distinct list built in GenerateData.
        /// </summary>
        private static IEnumerable<string> GetUsedFiles(TableOfContents tableOfContents)
        {
            var generatedFiles = new List<string>();
            generatedFiles.AddRange(tableOfContents.Graphs.Select(x => x.Uri.OriginalString).Distinct());
            generatedFiles.AddRange(tableOfContents.AssemblyZips.Select(x => x.Uri.OriginalString));
            return generatedFiles;
        }

        private static Uri GetApplicationsRelativeUri(Uri uri)
        {
            // Trims the leading slash so the result is a proper relative URI. CombineUris adds the
            // slash back when parsing.
            return new Uri(EntityLink.FromAbsoluteUri(uri.ToString(), type: null, QualifiedName.Applications).RelativeUri.TrimStart('/'), UriKind.Relative);
        }

        /// <summary>
        /// The dictionary is keyed by file container ID, and its Id has the form name-version. A
        /// duplicate container ID would make Add throw.
        /// </summary>
        private static Dictionary<string, AssemblyZipMetadata> CreateKnownAssemblyZipDictionary(IApplicationModel application, IRepository repository)
        {
            var knownAssemblyZips = new Dictionary<string, AssemblyZipMetadata>();
            foreach (var fileContainerModel in repository.GetChildren<FileContainerModel>(application, QualifiedName.FileContainers))
            {
                // For example, FileName "Lights" and FileVersion "2.1" give "Lights-2.1".
                // ReplaceCorruptReference later splits this on '-' into name and version.
                var newUri = fileContainerModel.FileName + "-" + fileContainerModel.FileVersion;
                AssemblyZipMetadata metadata = new AssemblyZipMetadata
                                                         {
                                                             Id = newUri,
                                                             Uri = fileContainerModel.Id.Uri,
                                                             AppDomains = new int[1]
                                                         };
                knownAssemblyZips.Add(fileContainerModel.Id.Id, metadata);
            }

            return knownAssemblyZips;
        }

        /// <summary>
        /// A tile without a ToC ID gets a fresh ToC with version "1.0.0". Otherwise the stored root
        /// file is read and parsed.
        /// </summary>
        private static TableOfContents CreateTableOfContents(Guid tableOfContentsId, IRepository repository, string rootsUri, Uri applicationUri)
        {
            if (tableOfContentsId == Guid.Empty)
            {
                return new TableOfContents { Version = "1.0.0" };
            }

            Stream oldToc = null;
            try
            {
                // get the table of contents
                oldToc = repository.GetFileStream(IdObject.CreateUriForCollectionEntry(rootsUri, tableOfContentsId.ToString()));
                using (var sr = new StreamReader(oldToc))
                {
                    // The StreamReader now owns the stream and disposes it. Clearing the local
                    // stops finally from disposing it a second time. If the reader cannot be
                    // created, finally still releases the stream.
                    oldToc = null;
                    return ParseTableOfContents(applicationUri, sr.ReadToEnd());
                }
            }
            finally
            {
                oldToc?.Dispose();
            }
        }

        private static Uri CombineUris(Uri rootsUri, Uri x)
        {
            // Slashes are trimmed on both sides so exactly one separator joins the parts. For
            // example, "apps/a1/" plus "/graphs/g1" gives "apps/a1/graphs/g1".
            return new Uri(rootsUri.ToString().TrimEnd('/') + "/" + x.ToString().TrimStart('/'), UriKind.Relative);
        }

        private static FileModel GenerateRootFileModel(DeviceTileModel deviceTile, string rootsUri, string serializedToc)
        {
            FileModel rootFile;
            // An existing ToC ID is reused so the update overwrites the same root file. Otherwise
            // a new ID is generated inside the roots collection.
            if (deviceTile.TableOfContentsId != Guid.Empty)
            {
                rootFile = new FileModel(new IdObject(IdObject.CreateUriForCollectionEntry(rootsUri, deviceTile.TableOfContentsId.ToString()), deviceTile.TableOfContentsId.ToString()));
            }
            else
            {
                rootFile = new FileModel(IdObject.CreateNewId(rootsUri));
            }

            rootFile.Data = System.Text.Encoding.UTF8.GetBytes(serializedToc);
            return rootFile;
        }

        /// <summary>
        /// A tile without a ToC gets a newly created root file. The tile is then updated so the
        /// next generation finds and overwrites that file instead of creating another. Guid.Parse
        /// requires the generated ID to be GUID text.
        /// </summary>
        private static void UpdateRoot(DeviceTileModel deviceTile, IRepository repository, FileModel rootFile)
        {
            if (deviceTile.TableOfContentsId == Guid.Empty)
            {
                repository.Create(rootFile);
                deviceTile.TableOfContentsId = Guid.Parse(rootFile.Id.Id);
                repository.Update(deviceTile);
            }
            else
            {
                repository.Update(rootFile);
            }
        }

        /// <summary>
        /// Node models for all pages are loaded once, up front, rather than once per description. A
        /// null graph list or dictionary skips the repair entirely.
        /// </summary>
        private void RepairFileContainerReferences(IEnumerable<LogicPageModel> logicPages, Dictionary<string, AssemblyZipMetadata> knownAssemblyZips, IList<KeyValuePair<GraphMetadata, LogicGraph>> graphs, IRepository repository)
        {
            if (graphs == null || knownAssemblyZips == null)
            {
                return;
            }

            var nodeModels = logicPages.SelectMany(logicPage => this.logicEditorRepositoryService.RetrieveLogicNodeModels(logicPage)).ToList();

            foreach (var graph in graphs)
            {
                foreach (var nodeKeyValuePair in graph.Value.NodeDescriptions)
                {
                    var nodeDescription = nodeKeyValuePair.Value;
                    // A FileId that is not the ID of any file container of the application counts
                    // as corrupt.
                    if (!knownAssemblyZips.ContainsKey(nodeDescription.FileId))
                    {
                        this.RepairCorruptFileContainerReference(nodeModels, nodeDescription, knownAssemblyZips, repository);
                    }
                }
            }
        }

        /// <summary>
        /// The repair needs three things: a node model with the description's ID, library metadata
        /// for its type and version, and the "selsatia" developer ID. If any of these is missing,
        /// only an error is logged and the description keeps its unknown FileId.
        /// </summary>
        private void RepairCorruptFileContainerReference(IEnumerable<INodeModel> nodeModels, NodeDescription nodeDescription, Dictionary<string, AssemblyZipMetadata> knownAssemblyZips, IRepository repository)
        {
            var corruptNode = nodeModels.FirstOrDefault(model => model.Id.Id.Equals(nodeDescription.Id));
            if (corruptNode != null)
            {
                var corruptMetaData = this.nodeLibraryController.GetNodeMetadataModel(corruptNode.FullTypeName, corruptNode.Version);
                // Only packages with developer id "selsatia" are repaired automatically. Any other
                // package is logged and left as it is.
                if (corruptMetaData != null && corruptMetaData.NodePackage.DeveloperId.Equals("selsatia"))
                {
                    // The match uses the name part before the first '-'. If several versions of
                    // the package exist, the first one in dictionary enumeration order wins.
                    var searchedAssembly = knownAssemblyZips.Values.FirstOrDefault(assembly => assembly.Id.Split('-')[0].Equals(corruptMetaData.NodePackage.Name));
                    if (searchedAssembly != null)
                    {
                        this.ReplaceCorruptReference(searchedAssembly, knownAssemblyZips, corruptNode, nodeDescription, repository);
                    }
                    else
                    {
                        Log.Error("No matching AssemblyZipMetaData with the PackageName '" + corruptMetaData.NodePackage.Name + "'. This reference can not be repaired automatically.");
                    }
                }
                else
                {
                    Log.Error($"The NodeMetaDataModel for the NodeModel '{corruptNode.Id.Id}' could not be found or the node is no node with Selsatia developerId. This reference can not be repaired automatically.");
                }
            }
            else
            {
                Log.Error($"The NodeDescription '{nodeDescription.Id}' has a reference to a not existing FileContainer but there is no corresponding NodeModel to the description. This reference can not be repaired automatically.");
            }
        }

        /// <summary>
        /// The container key is found by a reverse lookup on the value. Both the node model and the
        /// in-memory description get the container ID and the version part. Only the node model is
        /// persisted, while the description is corrected so the graph being generated uses the fix.
        /// </summary>
        private void ReplaceCorruptReference(AssemblyZipMetadata searchedAssembly, Dictionary<string, AssemblyZipMetadata> knownAssemblyZips, INodeModel corruptNode, NodeDescription nodeDescription, IRepository repository)
        {
            var parts = searchedAssembly.Id.Split('-');
            var fileContainerId = knownAssemblyZips.First(assemblies => assemblies.Value.Equals(searchedAssembly)).Key;
            corruptNode.FileContainerId = fileContainerId;
            corruptNode.Version = parts[1];
            nodeDescription.FileId = fileContainerId;
            nodeDescription.Version = parts[1];
            repository.Update(corruptNode);
        }

        private void TidyUpRootFiles(IRepository repository, ICollection<DeviceTileModel> deviceTileModels, ICollection<FileModel> rootFiles)
        {
            foreach (var fileModel in rootFiles)
            {
                // The match is textual against Guid.ToString(), which gives the lowercase
                // hyphenated form. A root file whose ID is written differently matches no tile.
                if (!deviceTileModels.Any(t => t.TableOfContentsId.ToString().Equals(fileModel.Id.Id)))
                {
                    repository.Delete(fileModel);
                }
            }
        }

        /// <summary>
        /// A tile whose ToC ID names no existing root file is reset to Guid.Empty. GenerateData
        /// then builds a fresh ToC and creates a new root file instead of updating one that is
        /// missing.
        /// </summary>
        private void RemoveLinkToMissingRootFile(DeviceTileModel deviceTile, ICollection<FileModel> rootFiles)
        {
            if (!deviceTile.TableOfContentsId.Equals(Guid.Empty) &&
                !rootFiles.Any(r => deviceTile.TableOfContentsId.ToString().Equals(r.Id.Id)))
            {
                deviceTile.TableOfContentsId = Guid.Empty;
            }
        }
    }
}
