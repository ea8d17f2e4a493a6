/*
 * Builds editor-side node facades and gives each node type its own AppDomain. CreateNodeFacade
 * looks up the metadata for a description, then creates or reuses the AppDomain and the
 * AppDomainData living in it. It asks that data for a runtime proxy and a node key, and wraps the
 * result in a NodeFacade wired to the type manager, editor service and event aggregator. Update
 * has to fill the metadata cache before a description can be resolved, and Dispose unloads every
 * domain created so far.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using LogicModule.Engine.Core;
using LogicModule.Engine.Core.Editor;
using LogicModule.Engine.Core.Interfaces;
using LogicModule.Engine.Core.LogicPageModel;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using LogicModule.ObjectModel;
using LogicModule.ObjectModel.TypeSystem;
using Prism.Events;

namespace Sollemex.LogicModule.Editor.Engine
{
    public class EditorNodeRuntimeFactory : IEditorNodeRuntimeFactory
    {
        private readonly INodeContextFactory nodeContextFactory;
        private readonly EditorTypeManager editorTypeManager;
        private readonly EditorForNodeService editorService;
        private readonly IEventAggregator eventAggregator;

        private readonly object syncObject = new object();

        private readonly NodeMetadataCache metadataCache = new NodeMetadataCache();

        /// <summary>
        /// There is one entry per NodeMetadata, so all nodes with equal metadata share one
        /// AppDomain and one AppDomainData.
        /// </summary>
        private readonly Dictionary<NodeMetadata, AppDomainData> appDomainDatas = new Dictionary<NodeMetadata, AppDomainData>();

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(EditorNodeRuntimeFactory));

        /// <summary>
        /// AppDomain.CreateInstance needs this full assembly name to load AppDomainData inside the
        /// new domain.
        /// </summary>
        private static readonly string AppDomainDataAssembly = typeof(AppDomainData).Assembly.FullName;

        public EditorNodeRuntimeFactory(INodeContextFactory nodeContextFactory, EditorTypeManager editorTypeManager, EditorForNodeService editorService,
            IEventAggregator eventAggregator)
        {
            if (nodeContextFactory == null)
                throw new ArgumentNullException("nodeContextFactory");
            this.nodeContextFactory = nodeContextFactory;
            this.editorTypeManager = editorTypeManager;
            this.editorService = editorService;
            this.eventAggregator = eventAggregator;
        }

        public string BasePath { get; set; }

        public INodeFacade CreateNodeFacade(NodeDescription nodeDescription)
        {
            if (nodeDescription == null)
                throw new System.ArgumentNullException("nodeDescription");

            var streamId = NodeMetadata.BuildStreamId(nodeDescription);
            var metadata = metadataCache.TryGet(nodeDescription);

            // This returns null rather than throwing when the description is not in the cache, so
            // callers must handle a null facade.
            if (metadata == null)
            {
                Log.Error(string.Format("Error while creating node instance:  Unable to find NodeMetaData of {0}", nodeDescription));
                return null;
            }

            AppDomainData appDomainData;
            // This stays null unless this call created a domain, so the catch block only unloads a
            // domain that was never cached.
            AppDomain appDomain = null;
            try
            {
                lock (syncObject)
                {
                    if (!appDomainDatas.TryGetValue(metadata, out appDomainData))
                    {
                        appDomain = AssemblyResolver.CreateAppDomain(streamId, BasePath);
                        var context = nodeContextFactory.Create(appDomain);
                        // The instance is built inside the new domain, and Unwrap yields a proxy
                        // to it, so later calls on appDomainData run in that domain.
                        appDomainData = (AppDomainData)appDomain.CreateInstance(AppDomainDataAssembly,
                            typeof(AppDomainData).FullName, false, BindingFlags.Default, null,
                            new object[] { metadata.Name, metadata.AssemblyPath, context }, null, null).Unwrap();
                        appDomainDatas[metadata] = appDomainData;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including one in the context factory or in the AppDomainData
                // constructor, discards the half-built domain and surfaces as a LogicNodeException
                // that carries the original exception.
                if (appDomain != null) AppDomain.Unload(appDomain);
                throw new LogicNodeException(
                    string.Format(CultureInfo.InvariantCulture,
                        Properties.Resources.CouldNotLoadNodeAssembly, metadata?.Name), ex);
            }

            // This runs outside the lock, and the call itself executes in the node's domain.
            var tuple = appDomainData.CreateNodeRuntime(nodeDescription.Config);
            // Null here means ReflectionData could not be created or the created runtime did not
            // expose its node.
            if (tuple == null)
            {
                throw new LogicNodeException("Assembly could not be loaded. Maybe the Manifest file contains the wrong Assembly name: \n Node name = " + metadata?.Name + " \n AssemblyPath = " + metadata?.AssemblyPath + " \n Version = " + metadata?.Version);
            }
            return new NodeFacade(tuple.Item1, editorTypeManager.GetPortType, editorService, tuple.Item2, eventAggregator);
        }

        public void Update(IList<KeyValuePair<string, NodeMetadata>> newNodes)
        {
            metadataCache.Update(newNodes);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [SuppressMessage("Microsoft.Usage", "CA1806:DoNotIgnoreMethodResults", Justification = "It's a lazy init")]
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (syncObject)
                {
                    foreach (var appDomainData in appDomainDatas)
                    {
                        // Unloading a domain also ends every runtime and context living in it, so
                        // facades still holding proxies to them get AppDomainUnloadedException on
                        // later remote calls.
                        AppDomain.Unload(appDomainData.Value.Domain);
                    }
                    appDomainDatas.Clear();
                }
            }
        }
    }
}
