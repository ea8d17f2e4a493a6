/*
 * Keeps the editor's library of logic nodes: package ZIPs are extracted into a per-package,
 * per-version folder tree under a shared root, then that tree is rescanned and every manifest's
 * nodes are added to an observable list, a metadata cache and the runtime factory. Initialize must
 * run first, because it sets the static root folder that extraction, scanning and path helpers all
 * read. Each add operation extracts first and then runs a fresh scan task synchronously, so new
 * nodes are listed when it returns. Folders already scanned are remembered, so a repeat scan or a
 * missing-package download adds no node twice from the same folder.
 */
namespace Sollemex.LogicModule.Editor.Controller.Library
{
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;

	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Universal.Interfaces.Helper;
	using Selsatia.Sollemex.Universal.Localization;
	using Selsatia.Sollemex.Universal.Logging;

	using Sollemex.LogicModule.Editor.Controller.Container.LogicNodes;
	using Sollemex.LogicModule.Editor.Contracts.Public;
	using Sollemex.LogicModule.Editor.Engine;
	using Sollemex.LogicModule.Editor.Exceptions;
	using Sollemex.LogicModule.Editor.Models;
	using Sollemex.LogicModule.Editor.ViewModels;


	using log4net;

	using global::LogicModule.Engine.Core;

	using System.Collections;
	using System.Collections.Concurrent;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Windows.Threading;





	internal class NodeLibraryController : INodeLibraryController
	{
		#region Static Fields

		private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(NodeLibraryController));

		/// <summary>
		/// Static, so ProcessFiles runs one scan at a time across all instances, not just within
		/// one.
		/// </summary>
		private static readonly object SyncRoot = new object();

		#endregion



		#region Fields

		/// <summary>
		/// Full paths of version folders whose manifest has been read; the list itself is the lock
		/// object for every read and write, since the parallel scan touches it from several
		/// threads.
		/// </summary>
		private readonly List<string> loadedLogicNodeFolders;

		private readonly INodeMetadataCache nodeMetadataCache;

		private readonly IRepositoryFactory repositoryFactory;

		private readonly IExpertModeService expertModeService;

		/// <summary>
		/// Every node added so far; AddAllNodes only adds to it, and the lookup methods search it
		/// by type name and package version.
		/// </summary>
		private readonly ObservableCollection<INodeMetadataModel> logicNodes;

		private readonly IEditorNodeRuntimeFactory runtimeFactory;

		private readonly INodePackageModelFactory nodePackageModelFactory;

		#endregion



		#region Constructors and Destructors

		public NodeLibraryController(
			IEditorNodeRuntimeFactory runtimeFactory,
			INodeMetadataCache nodeMetadataCache,
			IRepositoryFactory repositoryFactory,

			IZipFile zipFile,
			IExpertModeService expertModeService,
			INodePackageModelFactory nodePackageModelFactory
			)
		{
			this.nodePackageModelFactory = nodePackageModelFactory;
			this.logicNodes = new ObservableCollection<INodeMetadataModel>();

			// The task is created but not started; RescanFiles replaces it, and callers start or
			// run it themselves.
			this.ProcessFilesTask = new Task(this.ProcessFiles);

			this.loadedLogicNodeFolders = new List<string>();
			this.runtimeFactory = runtimeFactory;
			this.nodeMetadataCache = nodeMetadataCache;
			this.repositoryFactory = repositoryFactory;
			this.expertModeService = expertModeService;

		}

		#endregion



		#region NodeLibraryController

		/// <summary>
		/// Static and set by Initialize, so all instances share one root; until then it is null and
		/// the path methods that use it cannot build paths.
		/// </summary>
		public static string LogicNodeFolder { get; private set; }

		public ObservableCollection<INodeMetadataModel> LogicNodes
		{
			get
			{
				return this.logicNodes;
			}
		}

		public Task ProcessFilesTask { get; private set; }

		public static string BuildFolder(string folder)
		{

			// A relative name is placed under the machine-wide application data folder, e.g.
			// "Nodes" becomes "<CommonApplicationData>\Nodes"; a rooted path is kept as given.
			if (!Path.IsPathRooted(folder))
			{
				folder = Path.Combine(
					Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
					folder);

			}



			// CreateDirectory does nothing if the folder exists, so the returned path always
			// exists afterwards.
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		///     Gets the newest version.
		/// </summary>
		/// <param name="fullTypeName">Name of the full type.</param>
		/// <returns></returns>
		public string GetNewestVersion(string fullTypeName)
		{
			if (string.IsNullOrEmpty(fullTypeName))
			{
				throw new ArgumentException("The name cannot be empty.", "fullTypeName");
			}

			// Versions are compared as System.Version, not as text: with "1.9.0" and "1.10.0"
			// loaded, 1.10.0 sorts first, where a string sort would pick 1.9.0.
			var x = this.logicNodes.Where(node => node.Type == fullTypeName)
				.OrderByDescending(node => Version.Parse(node.NodePackage.Version))
				.ToArray();

			if (x.Any())
			{
				return x.First().NodePackage.Version;
			}

			// An empty string means no node of that type is loaded; callers test for it rather
			// than for null.
			return string.Empty;
		}

		/// <summary>
		///     Gets the node metadata.
		/// </summary>
		/// <param name="fullTypeName">Name of the full type.</param>
		/// <param name="version">The version.</param>
		/// <returns></returns>
		public NodeMetadata GetNodeMetadata(string fullTypeName, string version)
		{
			if (string.IsNullOrEmpty(fullTypeName))
			{
				throw new ArgumentException("The name cannot be empty.", "fullTypeName");
			}
			if (string.IsNullOrEmpty(version))
			{
				throw new ArgumentException("The version cannot be empty.", "version");
			}

			// The cache is keyed by the stream id built from type and version, the same key
			// AddAllNodes stores under; null entries in the list are not checked here.
			return this.nodeMetadataCache.TryGet(NodeMetadata.BuildStreamId(fullTypeName, version));
		}

		public INodeMetadataModel GetNodeMetadataModel(string fullTypeName, string version)
		{
			if (string.IsNullOrEmpty(fullTypeName))
			{
				throw new ArgumentException("The name cannot be empty.", "fullTypeName");
			}
			if (string.IsNullOrEmpty(version))
			{
				throw new ArgumentException("The version cannot be empty.", "version");
			}

			// Needs an exact match of both type name and version string; the null check skips
			// empty slots in the list.
			return
				this.logicNodes.FirstOrDefault(x => x != null && x.Type == fullTypeName && x.NodePackage.Version == version);
		}

		public INodeMetadataModel GetNewestNodeMetadataModel(string fullTypeName)
		{
			if (string.IsNullOrEmpty(fullTypeName))
			{
				throw new ArgumentException("The name cannot be empty.", "fullTypeName");
			}



			// When no node of the type is loaded, newest is empty and GetNodeMetadataModel throws
			// ArgumentException for the empty version rather than returning null.
			var newest = this.GetNewestVersion(fullTypeName);
			return this.GetNodeMetadataModel(fullTypeName, newest);

		}

		/// <summary>
		/// Initializes the specified logic nodes download folder.
		/// </summary>
		/// <param name="logicNodesDownloadFolder">The logic nodes download folder.</param>
		/// <param name="logicNodesFolder">The logic nodes folder.</param>
		public void Initialize(string logicNodesDownloadFolder, string logicNodesFolder)
		{
			// The root must be set before AddNewFiles, because the timestamp file and every
			// extraction target are built from it.
			var downloadFolder = BuildFolder(logicNodesDownloadFolder);
			LogicNodeFolder = BuildFolder(logicNodesFolder);
			var files = this.GetAllNodeFiles(downloadFolder);
			this.AddNewFiles(files);
		}



		public INodeLibraryControllerExtractZipFilesResult AddNewFiles(System.Collections.Generic.IEnumerable<System.IO.FileInfo> files)
		{
			// ZIPs are only extracted here; RescanFiles then builds a new task and
			// RunSynchronously scans the folder tree on this thread before the result is returned.
			var extractedFiles = this.ExtractOnlyNewFiles(files);
			this.RescanFiles().RunSynchronously();
			return extractedFiles;
		}



		public INodeLibraryControllerExtractZipFilesResult TryAddFiles(IEnumerable<INodeContainerItem> packages)
		{
			// The filter accepts every item and force stays false, so a package whose version
			// folder already exists is reported as AlreadyExists and left unchanged.
			var extractedFiles = this.ExtractZipFiles(item => true, packages);
			this.RescanFiles().RunSynchronously();
			return extractedFiles;
		}

		public INodeLibraryControllerExtractZipFilesResult ForceAddFiles(IEnumerable<INodeContainerItem> files)
		{
			bool force = true;
			// With force, existing version folders are cleared and extracted again; failures are
			// only logged and still appear in the returned result.
			var extractedFiles = this.ExtractZipFiles(item => true, files, force);
			foreach (IExtractZipFileResult<INodePackageModel> failed in extractedFiles.Where(zip => !zip.Succeed))
			{
				Log.Warn(string.Format("Failed to add {0} ({1})", failed.NodePackageModel?.Name, failed.Reason));
			}
			this.RescanFiles().RunSynchronously();
			return extractedFiles;

		}

		public bool IsUpdateAvailable(string fullTypeName, string version)
		{
			var newest = this.GetNewestVersion(fullTypeName);
			// && binds tighter than ||, so this is (a newer version is known and differs) or
			// expert-mode ForceUpdate; e.g. newest "2.0.0" against "1.0.0" gives true, and an
			// unknown type gives true only when ForceUpdate is set.
			return !string.IsNullOrEmpty(newest) && newest != version || this.expertModeService.ForceUpdate;
		}

		/// <summary>
		///     Loads the missing packages.
		/// </summary>
		/// <param name="fileContainer">The packages.</param>
		/// <returns>true if packages were missing but no nodes were loaded from them</returns>
		public bool LoadMissingPackages(IEnumerable<IFileContainerModel> fileContainer)
		{
			if (fileContainer == null)
			{
				return false;
			}

			// Nothing is downloaded when every package folder is already in the loaded set.
			if (!this.HasMissingNodes(fileContainer))
			{
				return false;
			}

			var toAppend =
						fileContainer.SelectMany(
							package =>
							{
								// A package whose folder was already scanned adds nothing and is
								// not downloaded again.
								lock (this.loadedLogicNodeFolders)
								{
									if (this.loadedLogicNodeFolders.Contains(package.CreateFullPath(LogicNodeFolder)))
									{
										return new NodeMetadataModel[0];
									}
								}
								package.Download(LogicNodeFolder, this.repositoryFactory.CreateRepository());
								// After the download the package's folder is read directly,
								// without a full rescan; LoadNodesFromDirectory records it as
								// loaded.
								return this.LoadNodesFromDirectory(package.CreateFullPath(LogicNodeFolder));
							}).ToList();

			// ToList above has already run every download and read every manifest, so all nodes
			// are added in one pass.
			this.AddAllNodes(toAppend);

			// True only when packages were missing yet no node came out of them, e.g. a download
			// that yielded no manifest.
			return !toAppend.Any();

		}

		/// <summary>
		///     Checks for missing nodes.
		/// </summary>
		/// <param name="fileContainer">The packages.</param>
		/// <returns>true if missing nodes</returns>
		public bool HasMissingNodes(IEnumerable<IFileContainerModel> fileContainer)
		{
			// True as soon as one package's full path under the root is not in the loaded set; an
			// empty sequence gives false.
			return fileContainer.Where(
				package =>
				{
					lock (this.loadedLogicNodeFolders)
					{
						return !this.loadedLogicNodeFolders.Contains(package.CreateFullPath(LogicNodeFolder));
					}
				}).Any();

		}



		public string RelativePathToLogicNodes(string directory)
		{
			if (directory == null)
				throw new ArgumentNullException("directory");

			// Every occurrence of the root path is removed, so a path outside the root comes back
			// unchanged.
			var relativeDirPath = directory.Replace(LogicNodeFolder, string.Empty);

			return relativeDirPath;
		}

		/// <summary>
		///     Rescan files
		/// </summary>
		public Task RescanFiles()
		{
			// Returns a new, unstarted task each time; the previous one is dropped, and nothing
			// scans until the caller starts or runs it.
			this.ProcessFilesTask = new Task(this.ProcessFiles);
			return this.ProcessFilesTask;
		}



		/// <summary>
		/// Gets the node path inside the logic node folder.
		/// </summary>
		/// <param name="package">The package.</param>
		/// <returns></returns>
		public string CreateNodePath(INodePackageModel package)
		{
			// Gives root\Name\Version, the same two-level layout ProcessFiles scans.
			return Path.Combine(LogicNodeFolder, package.Name, package.Version);
		}

		internal static void LoadConverterTypeData(INodeMetadataModel node, IEditorNodeRuntimeFactory runtimeFactory)
		{
			// Lazy, so no node runtime is built while nodes are added; it is built only on first
			// read of ConverterInformation.
			node.ConverterInformation =
				new Lazy<ConverterTypeData>(
					() =>
					{
						var converterTypeData = new ConverterTypeData();
						using (INodeFacade nodeFacadeInfo = NodeModel.CreateNodeRuntime(node.Type, node.NodePackage.Version, null, runtimeFactory))
						{
							// When no runtime can be created, both port types stay at their
							// ConverterTypeData defaults.
							if (nodeFacadeInfo != null)
							{
								// Only the first input and first output port describe the
								// conversion; a converter with no ports would make First throw
								// when the value is first read.
								converterTypeData.InputType = nodeFacadeInfo.Inputs.First().PortTypeInstance;
							converterTypeData.OutputType = nodeFacadeInfo.Outputs.First().PortTypeInstance;
							}
						}

						return converterTypeData;
					});
		}

		internal static NodeMetadata CreateNodeMetadata(INodeMetadataModel node)
		{
			// The assembly path joins the node's version folder with the assembly name from its
			// package manifest.
			return new NodeMetadata()
			{
				AssemblyPath = Path.Combine(node.BaseDirectory, node.NodePackage.Assembly),
				Name = node.Type,
				Version = node.NodePackage.Version
			};
		}


		/// <summary>
		/// Collects one entry per package handled in a batch; the succeeded and failed views are
		/// filtered again on each enumeration, so they reflect entries added later.
		/// </summary>
		private class ExtractZipFileResultBase<T> : IEnumerable<IExtractZipFileResult<T>>
		{
			#region Fields

			private readonly IList<IExtractZipFileResult<T>> packageInformation = new List<IExtractZipFileResult<T>>();

			#endregion



			#region Properties

			/// <summary>
			/// Set by ExtractZipFiles by OR-ing each Succeed, so one success makes it true;
			/// ExtractOnlyNewFiles uses it to decide whether to refresh the timestamp.
			/// </summary>
			public bool AnythingExtracted { get; set; }

			public IEnumerable<IExtractZipFileResult<T>> SucceededPackages
			{
				get
				{
					return this.packageInformation.Where(result => result.Succeed);
				}
			}


			public IEnumerable<IExtractZipFileResult<T>> FailedPackages
			{
				get
				{
					return this.packageInformation.Where(result => !result.Succeed);
				}
			}

			#endregion



			#region Support Methods

			public void AddPackageInformation(IExtractZipFileResult<T> item)
			{
				this.packageInformation.Add(item);
			}

			public IEnumerator<IExtractZipFileResult<T>> GetEnumerator()
			{
				return this.packageInformation.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return this.GetEnumerator();
			}

			#endregion

		}

		private class NodeLibraryControllerExtractZipFilesResult
			: ExtractZipFileResultBase<INodeContainerItem>,
			  INodeLibraryControllerExtractZipFilesResult
		{
		}

		private class ExtractZipFileResult<T> : IExtractZipFileResult<T>
		{
			#region Constructors and Destructors

			public ExtractZipFileResult()
			{

			}

			public ExtractZipFileResult(T package)
			{
				this.NodePackageModel = package;
			}

			#endregion



			#region Properties

			public bool Succeed { get; set; }

			public ExtractZipFileResultReasonEnum Reason { get; set; }

			public T NodePackageModel { get; set; }

			public Exception Exception { get; set; }

			#endregion



			#region Support Methods

			public override string ToString()
			{
				// Results built by the parameterless constructor carry no package, so the
				// exception message is what describes them.
				if (this.Exception == null)
				{
					return this.NodePackageModel.ToString();
				}
				return this.Exception.Message;
			}

			#endregion
		}



		/// <summary>
		/// Files are set to Normal first, since File.Delete throws on read-only files; a missing
		/// folder is no error, and any other failure is logged and rethrown.
		/// </summary>
		private static void ClearDirectory(string directory)
		{
			try
			{
				if (Directory.Exists(directory))
				{
					var files = Directory.GetFiles(directory, "*", SearchOption.AllDirectories);
					foreach (var file in files)
					{

						File.SetAttributes(file, FileAttributes.Normal);
						File.Delete(file);
					}

					Directory.Delete(directory, true);
				}
			}
			catch (Exception ex)
			{
				Log.Error(ex);
				throw;
			}



		}

		/// <summary>
		/// Only subfolders whose name parses as a Version are kept, e.g. "1.2.0" is kept and "temp"
		/// is dropped; the value is the full path.
		/// </summary>
		private static IEnumerable<KeyValuePair<Version, string>> GetVersionedSubDirectories(string dir)
		{
			return
				new DirectoryInfo(dir).GetDirectories().Select(
					subDir =>
						{
							Version version;
							var success = Version.TryParse(subDir.Name, out version);
							return new
							{
								version,
								success,
								directory = subDir.FullName
							};
						}).ToArray().Where(x => x.success).Select(x => new KeyValuePair<Version, string>(x.version, x.directory));
		}

		private FileInfo[] GetAllNodeFiles(string downloadFolder)
		{



			var d = new DirectoryInfo(downloadFolder);
			// Finds ZIPs at any depth below the download folder.
			return d.GetFiles("*.zip", SearchOption.AllDirectories);
		}

		/// <summary>
		/// IO, invalid-data and disposed-object errors become a failed result with reason Exception
		/// and no package; any other exception reaches the caller.
		/// </summary>
		private IExtractZipFileResult<INodeContainerItem> ExtractZipFileAndInstallToTargetFolder(INodeContainerItem file, bool force = false)
		{
			try
			{

				return this.TryExtractZipFileAndInstallToTargetFolder(file, force);
			}
			catch (IOException ex)
			{
				System.Diagnostics.Trace.WriteLine("Filename: " + file);
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				Log.Error($"Filename: {file} failed to extract because of {ex}");
				return
					new ExtractZipFileResult<INodeContainerItem>()
					{
						Succeed = false,
						Reason = ExtractZipFileResultReasonEnum.Exception,
						Exception = ex
					};
			}
			catch (InvalidDataException ex)
			{
				System.Diagnostics.Trace.WriteLine("Filename:" + file);
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				Log.Error($"Filename: {file} failed to extract because of {ex}");
				return
					new ExtractZipFileResult<INodeContainerItem>()
					{
						Succeed = false,
						Reason = ExtractZipFileResultReasonEnum.Exception,
						Exception = ex
					};
			}
			catch (ObjectDisposedException ex)
			{
				System.Diagnostics.Trace.WriteLine("Filename:" + file);
				System.Diagnostics.Trace.WriteLine(ex.ToString());
				Log.Error($"Filename: {file} failed to extract because of {ex}");
				return
					new ExtractZipFileResult<INodeContainerItem>()
					{
						Succeed = false,
						Reason = ExtractZipFileResultReasonEnum.Exception,
						Exception = ex
					};
			}
		}

		private ExtractZipFileResult<INodeContainerItem> TryExtractZipFileAndInstallToTargetFolder(INodeContainerItem nodeContainerItem, bool force)
		{

			// Invalid items fail with reason Exception but carry no exception object.
			if (nodeContainerItem.IsInvalid)
			{
				return
					new ExtractZipFileResult<INodeContainerItem>(nodeContainerItem)
					{
						Succeed = false,
						Exception = null,
						Reason = ExtractZipFileResultReasonEnum.Exception
					};
			}

			var targetFolder = nodeContainerItem.CreateNodePath(LogicNodeFolder);

			var targetFolderExists = Directory.Exists(targetFolder);
			// Without force, an existing version folder is left unchanged and reported as
			// AlreadyExists.
			if (targetFolderExists && !force)
			{
				return
					new ExtractZipFileResult<INodeContainerItem>(nodeContainerItem)
					{
						Succeed = false,
						Reason = ExtractZipFileResultReasonEnum.AlreadyExists
					};
			}

			if (targetFolderExists)
			{
				// On a forced reinstall the runtime factory is disposed before the existing folder
				// is cleared.
				this.runtimeFactory.Dispose();
			}

			try
			{
				ClearDirectory(targetFolder);
			}
			catch (UnauthorizedAccessException ex)
			{
				return
					new ExtractZipFileResult<INodeContainerItem>(nodeContainerItem)
					{
						Succeed = false,
						Reason = ExtractZipFileResultReasonEnum.Exception,
						Exception = ex
					};
			}

			// The target folder was just removed, so extraction writes into a fresh folder.
			nodeContainerItem.ExtractTo(targetFolder);

			// A forced overwrite succeeds with reason AlreadyExists, so callers can tell a
			// reinstall from a first install by Reason alone.
			return new ExtractZipFileResult<INodeContainerItem>(nodeContainerItem)
			{
				Succeed = true,
				Reason = targetFolderExists ? ExtractZipFileResultReasonEnum.AlreadyExists : ExtractZipFileResultReasonEnum.NothingSerious


			};
		}

		private IEnumerable<NodeMetadataModel> LoadNodesFromDirectory(string dir)
		{
			Log.Debug(string.Format(CultureInfo.CurrentUICulture, "Loading nodes from {0}...", dir));
			try
			{

				// Only a Manifest.json directly in the folder counts; a folder without one adds no
				// nodes and is not marked as loaded.
				var manifests = Directory.GetFiles(dir, "Manifest.json", SearchOption.TopDirectoryOnly);

				if (manifests.Length < 1)
				{
					return new NodeMetadataModel[0];
				}

				var package = this.nodePackageModelFactory.ParseManifest(manifests[0]);

				if (package == null)
				{
					return new NodeMetadataModel[0];
				}

				lock (this.loadedLogicNodeFolders)
				{
					// A folder is marked loaded after its manifest parses; a second call for the
					// same folder returns no nodes, which keeps rescans from adding duplicates.
					if (!this.loadedLogicNodeFolders.Contains(dir))
					{
						this.loadedLogicNodeFolders.Add(dir);
					}
					else
					{
						return new NodeMetadataModel[0];
					}
				}

				// The Select is lazy: base directory, package and default category are set only
				// when the caller enumerates the result, and a package that is not a
				// NodePackageModel yields null.
				return
					(package as NodePackageModel)?.Nodes.Select(
						node =>
							{
								Log.Debug(
									String.Format(
										CultureInfo.CurrentUICulture,
										"Trying to load node {0}.",
										node.Type));
								node.BaseDirectory = dir;
								node.NodePackage = package;
								if (string.IsNullOrWhiteSpace(node.Category))
								{
									// Nodes without a category are listed under "Node".
									node.Category = "Node";
								}

								return node;
							});
			}
			catch (Exception ex)
			{
				Log.Error(
					String.Format(
						CultureInfo.CurrentUICulture,
						"Problem while loading node from {0}",
						dir),
					ex);
				throw new NodeAssemblyLoadException(ex);
			}
		}

		private void AddAllNodes(IEnumerable<INodeMetadataModel> allNodes)
		{
			// Runs on the dispatcher of the calling thread; called from that same thread, Invoke
			// runs the delegate at once.
			Dispatcher.CurrentDispatcher.Invoke(() =>
			{
				var oldNodes = new List<INodeMetadataModel>();
				if (this.logicNodes != null)
				{
					oldNodes.AddRange(this.logicNodes);
				}

				// Newness is tested against a copy of the list taken before the loop, by type name
				// and version string.
				Func<INodeMetadataModel, bool> isNew = hmm => !oldNodes.Any(x => x != null && x.Type == hmm.Type && x.NodePackage.Version == hmm.NodePackage.Version);

				foreach (var node in allNodes)
				{
					try
					{
						var streamId = NodeMetadata.BuildStreamId(node.Type, node.NodePackage.Version);
						var metadata = CreateNodeMetadata(node);
						var keyValuePairs = new[]
							{
								new KeyValuePair<string, NodeMetadata>(
									streamId,
									metadata)
							};

						if (isNew(node))
						{
							// The cache, the list and the runtime factory are updated in that
							// order with the same key; an exception for one node is logged and the
							// loop continues with the next.
							this.nodeMetadataCache.Update(keyValuePairs);
							this.logicNodes.Add(node);
							this.runtimeFactory.Update(keyValuePairs);
							if (node.IsConverter)
							{
								LoadConverterTypeData(node, this.runtimeFactory);
							}
						}
					}
					catch (Exception ex)
					{
						Log.Error($"Error while adding", ex);
					}
				}
			});
		}

		private void ProcessFiles()
		{
			lock (SyncRoot)
			{

				// Without a root folder there is nothing to scan, and the task just ends.
				if (!Directory.Exists(LogicNodeFolder))
				{
					return;
				}

				// Layout is root\package\version; only the first level is listed here, and
				// GetVersionedSubDirectories reads the second.
				var packageFolders = Directory.GetDirectories(LogicNodeFolder, "*", SearchOption.TopDirectoryOnly);

				// Folders are read four at a time and streamed unbuffered; a manifest error in one
				// folder is logged and that folder adds no nodes, while the others still load.
				this.AddAllNodes(
					packageFolders.AsParallel().WithMergeOptions(ParallelMergeOptions.NotBuffered).WithDegreeOfParallelism(
						4).SelectMany(
							dir => GetVersionedSubDirectories(dir).SelectMany(
								versionedDirectory => this.TryLoadNodesFromDirectory(Path.Combine(dir, versionedDirectory.Value)))));

			}
		}

		/// <summary>
		/// Only NodeAssemblyLoadException is turned into an empty result; other exceptions still
		/// end the scan.
		/// </summary>
		private IEnumerable<NodeMetadataModel> TryLoadNodesFromDirectory(string dir)
		{
			try
			{
				return this.LoadNodesFromDirectory(dir);
			}
			catch (NodeAssemblyLoadException)
			{
				return new NodeMetadataModel[0];
			}
		}



		private INodeLibraryControllerExtractZipFilesResult ExtractOnlyNewFiles(
				IEnumerable<FileInfo> files,
				bool force = false)
		{

			// The hidden timestamp file's last write time marks the last run that extracted
			// anything.
			var timestampPath = Path.Combine(LogicNodeFolder, ".timestamp");
			// File.GetLastWriteTime returns a date in 1601 for a missing file, and a failed read
			// returns DateTime.MinValue, so in both cases every ZIP counts as new.
			var lastTime = this.SafeFileAccess(() => File.GetLastWriteTime(timestampPath), "Could not get {0}", timestampPath);

			Log.Debug("Extracting ZIPs...");
			// A ZIP is new if its creation, write or access time is later than the mark; a file
			// opened since the last run therefore counts too.
			var filteredFiles =
				files.Where(
					fi =>
					fi.CreationTime > lastTime || fi.LastWriteTime > lastTime
					|| fi.LastAccessTime > lastTime);

			// Each manifest is read from the ZIP before extraction, and each file is paired with
			// its parsed package.
			var nodePackages = filteredFiles.Select(
				file => new
							{
								file,
								nodePackage = this.nodePackageModelFactory.ParseManifestFromZip(file.FullName)
							}).Where(tuple => tuple.file != null).Select(tuple => new NodePackageItem(tuple.nodePackage, tuple.file));

			var extractedResult =
				this.ExtractZipFiles(
					_ => true,
					nodePackages, force);

			// The timestamp is moved forward only when something was extracted and the call was
			// not forced.
			if (extractedResult.AnythingExtracted && !force)
			{

				this.SafeFileAccess(() =>
				{
					File.Delete(timestampPath);
					return null as object;
				}, "Error while deleting {0}", timestampPath);
				this.SafeFileAccess(() =>
				{
					// Delete then write gives the file a fresh write time even when it existed; it
					// is hidden again, since a new file loses that attribute.
					File.WriteAllText(timestampPath, "Last update: " + DateTime.Now);
					File.SetAttributes(timestampPath, FileAttributes.Hidden);
					return null as object;
				}, "Error while editing {0}", timestampPath);
			}

			return extractedResult;
		}

		/// <summary>
		/// Access-denied, long-path, security and IO errors are logged with the formatted message
		/// and give default(T) instead of throwing; other exceptions propagate.
		/// </summary>
		private T SafeFileAccess<T>(Func<T> fileAction, string errorMessage, object arg0 = null)
		{
			try
			{
				return fileAction.Invoke();
			}
			catch (UnauthorizedAccessException ex)
			{
				Log.Error(SafeString.Format(errorMessage, arg0), ex);
			}
			catch (PathTooLongException ex)
			{
				Log.Error(SafeString.Format(errorMessage, arg0), ex);
			}
			catch (System.Security.SecurityException ex)
			{
				Log.Error(SafeString.Format(errorMessage, arg0), ex);
			}
			catch (IOException ex)
			{
				Log.Error(SafeString.Format(errorMessage, arg0), ex);
			}
			return default(T);
		}

		private INodeLibraryControllerExtractZipFilesResult ExtractZipFiles(
			Func<INodeContainerItem, bool> filter,
			IEnumerable<INodeContainerItem> files,
			bool force = false)
		{
			INodeLibraryControllerExtractZipFilesResult result = new NodeLibraryControllerExtractZipFilesResult();

			foreach (var file in files)
			{

				// With force every item is installed whatever the filter says; otherwise the
				// filter decides, and rejected items are recorded as Skipped.
				if (force || filter(file))
				{
					try
					{
						var extractZipFileResult = this.ExtractZipFileAndInstallToTargetFolder(file, force);

						result.AddPackageInformation(extractZipFileResult);
						// Only a successful result sets AnythingExtracted; skipped and failed
						// items leave it unchanged.
						result.AnythingExtracted |= extractZipFileResult.Succeed;
					}
					catch (Exception ex)
					{
						Log.Error(string.Format(CultureInfo.CurrentUICulture, "Invalid logic node package file. Error while extracting {0}", file), ex);
						// An unexpected exception still adds an entry, with reason Exception and
						// no package, so each input item gets one result.
						result.AddPackageInformation(
							new ExtractZipFileResult<INodeContainerItem>()
							{
								Reason = ExtractZipFileResultReasonEnum.Exception
							});
					}
				}
				else
				{
					try
					{
						var extractZipFileResult = new ExtractZipFileResult<INodeContainerItem>(file)
												{
													Succeed = false,
													Reason = ExtractZipFileResultReasonEnum.Skipped,
													NodePackageModel = file
												};
						result.AddPackageInformation(extractZipFileResult);
					}
					catch (Exception ex)
					{
						Log.Error(string.Format(CultureInfo.CurrentUICulture, "Invalid logic node package file. Error while extracting {0}", file), ex);
						result.AddPackageInformation(
							new ExtractZipFileResult<INodeContainerItem>()
							{
								Reason = ExtractZipFileResultReasonEnum.Exception
							});
					}
				}
			}

			return result;
		}
		#endregion
	}
}
