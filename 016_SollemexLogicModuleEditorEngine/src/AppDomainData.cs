/*
 * Holds the state for one node assembly inside the AppDomain it is created in: the reflection data
 * used to build node runtimes, the node context handed in from the creating domain, and that
 * domain itself. The constructor has to run in the target domain, because Domain records the
 * current domain. CreateNodeRuntime turns a configuration into a proxied runtime plus the key the
 * editor service assigned to its node, and Dispose drops the context and the reflection data.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting;
using Selsatia.Sollemex.Universal.Logging;
using LogicModule.Engine.Core;
using LogicModule.Engine.Core.Editor;
using LogicModule.Engine.Core.Interfaces;
using log4net;
using LogicModule.ObjectModel;

namespace Sollemex.LogicModule.Editor.Engine
{
    public sealed class AppDomainData : MarshalByRefObjectDisposableBase
    {
        private static readonly Lazy<ILog> Log = new Lazy<ILog>(() => EnUsLogManager.GetLogger(typeof(AppDomainData)));

        public AppDomainData(string nodeTypeName, string assemblyPath, IObjectHandle context)
        {
            Domain = AppDomain.CurrentDomain;
            if (context == null)
                throw new System.ArgumentNullException("context");
            try
            {
                ReflectionData = new NodeReflectionData(nodeTypeName, assemblyPath);
            }
            catch (FileNotFoundException e)
            {
                Log.Value.Error("Could not create ReflectionData", e);
            }

            Context = (INodeContext)context.Unwrap();
        }

        public AppDomain Domain { get; private set; }
        public INodeContext Context { get; private set; }

        public NodeReflectionData ReflectionData { get; private set; }

        public Tuple<INodeRuntime, Guid> CreateNodeRuntime(IDictionary<string, object> config)
        {
            var nodeRuntime = ReflectionData?.CreateNodeRuntime(Context, config) as INodeRuntimeWithNode;
            if (nodeRuntime == null)
                return null;
            // The key is fetched per node so the editor side can later ask for this node's
            // shared-type groups by the same key.
            var editorService = (IEditorServiceInternal)Context.GetService<IEditorService>();
            var key = editorService.GetKeyForNode(nodeRuntime.Node);
            return Tuple.Create(new NodeRuntimeProxy(nodeRuntime) as INodeRuntime, key);
        }

        protected override void Dispose(bool disposing)
        {
            if (Context is IDisposable)
            {
                ((IDisposable)Context).Dispose();
                Context = null;
            }

            ReflectionData = null;

            base.Dispose(disposing);
        }
    }
}
