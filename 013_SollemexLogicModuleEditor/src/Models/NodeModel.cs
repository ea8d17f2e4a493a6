using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using JetBrains.Annotations;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Engine;
using LogicModule.Engine.Core.LogicPageModel;
using NodeDescription = LogicModule.Engine.Core.LogicPageModel.NodeDescription;
using LogicModule.ObjectModel.TypeSystem;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal;

namespace Sollemex.LogicModule.Editor.Models
{
    /// <summary>
    ///     A model representing a Node of a specific type within a logic page.
    /// </summary>
    public class NodeModel : BindableModelBase, INodeModel
    {
        private readonly INodeMetadataModel metadataModel;

        public NodeModel(IIdObject idObject)
            : base(idObject)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="NodeModel" /> class.
        /// </summary>
        /// <param name="metadataModel">Metadata model to use when creating node </param>
        /// <param name="nodeRuntimeFactory"></param>
        /// <param name="idObject">An instance of <see cref="IIdObject" />.</param>
        public NodeModel(INodeMetadataModel metadataModel, IEditorNodeRuntimeFactory nodeRuntimeFactory, IIdObject idObject)
            : base(idObject)
        {
            // The field is assigned before the null check, so a null argument still throws before
            // any property below is touched.
            this.metadataModel = metadataModel;
            if (metadataModel == null)
            {
                throw new ArgumentNullException("metadataModel");
            }
            this.FullTypeName = metadataModel.Type;
            this.Name = metadataModel.LocalizedName;
            // The runtime is built with no initial parameter values, so every input starts with
            // the defaults the factory supplies.
            this.NodeRuntime = CreateNodeRuntime(metadataModel.Type, metadataModel.NodePackage.Version, null, nodeRuntimeFactory);
            this.Version = metadataModel.NodePackage.Version;
            var emptyGuid = Guid.Empty;
            // A new node has no file container yet and holds the string form of an all-zero Guid.
            this.FileContainerId = emptyGuid.ToString();
        }


        #region Public Interface

        /// <summary>
        ///     Gets or sets the file container identifier.
        /// </summary>
        public string FileContainerId
        {
            get { return this.NotifyGet<string>(); }
            set { this.NotifySet(value); }
        }

        /// <summary>
        ///     Gets or sets the fully qualified type name of the  node.
        /// </summary>
        /// <value>The full name of the type.</value>
        public string FullTypeName
        {
            get { return this.NotifyGet<string>(); }
            set { this.NotifySet(value); }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether this instance is of the converter type.
        /// </summary>
        /// <value><c>true</c> if this instance is converter; otherwise, <c>false</c>.</value>
        public bool IsConverter
        {
            get { return this.NotifyGet<bool>(); }
            set { this.NotifySet(value); }
        }

        /// <summary>
        ///     Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        public Point Location
        {
            get { return this.NotifyGet<Point>(); }
            set { this.NotifySet(value); }
        }

        /// <summary>
        ///     Gets or sets the name of the  node.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get { return this.NotifyGet<string>(); }
            set { this.NotifySet(value); }
        }

        /// <summary>
        ///     Gets or sets the next node ID.
        /// </summary>
        /// <value>The next node.</value>
        public string NextNode
        {
            get { return this.NotifyGet<string>(); }
            set { this.NotifySet(value); }
        }

        /// <summary>
        ///     Gets or sets the node.
        /// </summary>
        /// <value>The node.</value>
        public INodeFacade NodeRuntime
        {
            get { return this.NotifyGet<INodeFacade>(); }
            set { this.NotifySet(value); }
        }

        /// <summary>
        ///     Gets or sets the parent node ID.
        /// </summary>
        /// <value>The parent node.</value>
        public string ParentNode
        {
            get { return this.NotifyGet<string>(); }
            set { this.NotifySet(value); }
        }

        /// <summary>
        ///     Gets or sets the name of the port.
        /// </summary>
        /// <value>The name of the port.</value>
        public string PortName
        {
            get { return this.NotifyGet<string>(); }
            set { this.NotifySet(value); }
        }

        /// <summary>
        ///     Gets or sets the previous node ID.
        /// </summary>
        /// <value>The previous node.</value>
        public string PreviousNode
        {
            get { return this.NotifyGet<string>(); }
            set { this.NotifySet(value); }
        }

        /// <summary>
        ///     Get or sets the version of the logic node.
        /// </summary>
        public string Version
        {
            get { return this.NotifyGet<string>(); }
            set { this.NotifySet(value); }
        }

        public bool IsDesignerModified { get; set; }
        public bool IsRepositoryModified { get; set; }
        public bool NeedsRecalculationOfTypeInference { get; set; }

        /// <summary>
        ///     Gets or sets the input value holder.
        /// </summary>
        /// <value>The input data.</value>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        internal Dictionary<string, LogicNodeParser.DataHolder> InputDataHolder { get; set; }

        /// <summary>
        ///     Gets or sets the output value holder.
        /// </summary>
        /// <value>The output data.</value>
        // ReSharper disable once UnusedAutoPropertyAccessor.Global
        internal Dictionary<string, LogicNodeParser.DataHolder> OutputDataHolder { get; set; }

        /// <summary>
        ///     Copies the node.
        /// </summary>
        /// <param name="duplicatedNode">The duplicated node.</param>
        /// <param name="nodeRuntimeFactory"></param>
        /// <param name="preserveDatapoints">Sets wether datapoint inputs of the duplicated node should be preserved</param>
        public void Copy(INodeModel duplicatedNode, IEditorNodeRuntimeFactory nodeRuntimeFactory, bool preserveDatapoints)
        {
            if (duplicatedNode == null)
            {
                throw new ArgumentNullException(nameof(duplicatedNode));
            }
            if (nodeRuntimeFactory == null)
            {
                throw new ArgumentNullException(nameof(nodeRuntimeFactory));
            }
            duplicatedNode.Name = this.Name;
            duplicatedNode.Location = this.Location;
            duplicatedNode.FullTypeName = this.FullTypeName;
            duplicatedNode.Version = this.Version;
            duplicatedNode.FileContainerId = this.FileContainerId;
            duplicatedNode.IsConverter = this.IsConverter;
            duplicatedNode.ParentNode = this.ParentNode;
            duplicatedNode.PreviousNode = this.PreviousNode;
            duplicatedNode.NextNode = this.NextNode;
            duplicatedNode.PortName = this.PortName;
            // ToDictionary throws on two inputs with the same name, and this line throws when
            // NodeRuntime is null.
            var initialParameterValues = this.NodeRuntime.Inputs.ToDictionary(parameter => parameter.Name, parameter => parameter.Value);
            // The description carries this node's id, not the target's, so the new runtime is
            // created under the source id.
            var nodeDescription = new NodeDescription(base.Id.Id, initialParameterValues) { Type = this.FullTypeName, Version = this.Version, FileId = this.FileContainerId };
            duplicatedNode.NodeRuntime = nodeRuntimeFactory.CreateNodeFacade(nodeDescription);

            // Unfortunately the node runtime model does not match the wanted dynamic ports (they are generic types, i.e. arrays), i.e. we need to set coalesce the ports
            foreach (IPortModel portModel in NodeRuntime.Inputs)
            {
                // Single throws when no port, or more than one port, matches after upper-casing,
                // so both runtimes must expose the same input names.
                var duplicatePort = duplicatedNode.NodeRuntime.Inputs.Single(x => x.Name.ToUpperInvariant() == portModel.Name.ToUpperInvariant()); // important: case insensitive match of name (because of missing meta info details like punctuation)
                duplicatePort.IsVisible = portModel.IsVisible;
                duplicatePort.IsInput = portModel.IsInput;
                duplicatePort.IsConnected = portModel.IsConnected;
                duplicatePort.EffectivePortType = portModel.EffectivePortType;
                duplicatePort.SourceEntity = portModel.SourceEntity;
                duplicatePort.SourceEntityType = portModel.SourceEntityType;
                duplicatePort.IsRequired = portModel.IsRequired;
                duplicatePort.DisplayOrder = portModel.DisplayOrder;
                duplicatePort.InitOrder = portModel.InitOrder;
                duplicatePort.IsTitleParameter = portModel.IsTitleParameter;
            }

            // Datapoint inputs are matched by port type name regardless of case; clearing both
            // Value and SourceEntity detaches the copy from the original's datapoints.
            if (!preserveDatapoints)
            {
                var datapointInputs = duplicatedNode.NodeRuntime.Inputs.Where(x => x.PortTypeName.ToUpperInvariant() == "DATAPOINT").ToList();
                foreach (var datapointInput in datapointInputs)
                {
                    datapointInput.Value = null;
                    datapointInput.SourceEntity = null;
                }
            }

            // Outputs are matched with case-sensitive names, unlike inputs, and InitOrder and
            // IsTitleParameter are not copied for them.
            foreach (IPortModel portModel in NodeRuntime.Outputs)
            {
                IPortModel duplicatePort = duplicatedNode.NodeRuntime.Outputs.Single(x => x.Name == portModel.Name);
                duplicatePort.IsVisible = portModel.IsVisible;
                duplicatePort.IsInput = portModel.IsInput;
                duplicatePort.IsConnected = portModel.IsConnected;
                duplicatePort.EffectivePortType = portModel.EffectivePortType;
                duplicatePort.SourceEntity = portModel.SourceEntity;
                duplicatePort.SourceEntityType = portModel.SourceEntityType;
                duplicatePort.IsRequired = portModel.IsRequired;
                duplicatePort.DisplayOrder = portModel.DisplayOrder;
            }
        }

        /// <summary>
        /// Creates a node description for commissioning
        /// </summary>
        public NodeDescription CreateNodeDescriptionForCommissioning()
        {
            Dictionary<string, object> initialParameterValues;
            if (this.NodeRuntime != null)
            {
                initialParameterValues = this.NodeRuntime.Inputs.ToDictionary(parameter => parameter.Name, SerializeValueForCommissioning);
            }
            else
            {
                return null;
            }

            var nodeDescription = new NodeDescription(base.Id.Id, initialParameterValues)
            {
                Type = this.FullTypeName,
                Version = this.Version,
                FileId = this.FileContainerId
            };
            return nodeDescription;
        }

        /// <summary>
        /// Gets the list of inputs for reports
        /// </summary>
        public IReadOnlyList<IPortModel> GetReportInputs()
        {
            // Sorted by name in the current UI language, so the order in a report depends on the
            // thread's culture.
            return this.NodeRuntime.Inputs.OrderBy(pm => pm.GetLocalizedName(System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)).ToArray();
        }

        /// <summary>
        /// Gets the list of outputs for reports
        /// </summary>
        public IReadOnlyList<IPortModel> GetReportOutputs()
        {
            return this.NodeRuntime.Outputs.OrderBy(pm => pm.GetLocalizedName(System.Threading.Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName)).ToArray();
        }

        #endregion Public Interface

        #region IDisposable Support

        /// <summary>
        /// Executes application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Passing true releases the runtime and clears the linked node ids; the finalizer is
            // suppressed afterwards.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support

        /// <summary>Creates node runtime.</summary>
        /// <param name="fullTypeName">The full name of the logic node type.</param>
        /// <param name="version">The version of the logic node runtime. wished for</param>
        /// <param name="parameterValues"> </param>
        /// <param name="nodeRuntimeFactory"></param>
        /// <returns>A runtime.</returns>
        [NotNull]
        internal static INodeFacade CreateNodeRuntime([NotNull] string fullTypeName, [NotNull] string version, [CanBeNull] IDictionary<string, object> parameterValues, [NotNull] IEditorNodeRuntimeFactory nodeRuntimeFactory)
        {
            // The null id lets several runtimes of the same type exist side by side without
            // clashing ids.
            var initialParameterValues = parameterValues;
            var nodeDescription = new NodeDescription(null, initialParameterValues) // id is null on purpose since we cannot guarantee it to be unique!
            {
                Type = fullTypeName,
                Version = version
            };
            var logicNode = nodeRuntimeFactory.CreateNodeFacade(nodeDescription);
            return logicNode;
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Free any other managed objects here.
                if (this.NodeRuntime != null)
                {
                    ((IDisposable)this.NodeRuntime).Dispose();
                    // Setting NodeRuntime to null guards against disposing it twice on a repeated
                    // Dispose call.
                    this.NodeRuntime = null;
                }
                this.PreviousNode = null;
                this.ParentNode = null;
                this.NextNode = null;
            }
        }

        /// <summary>
        /// Datapoints pass through unchanged; dictionary values are rebuilt from the port's
        /// members, recursing into nested structures; all other values become invariant-culture
        /// strings.
        /// </summary>
        private static object SerializeValueForCommissioning(IPortModel port)
        {
            if (port.Value is DataPoint)
            {
                return port.Value;
            }
            if (port.Value is IDictionary<string, object>)
            {
                return port.Members.ToDictionary(structValue => structValue.Name, SerializeValueForCommissioning);
            }
            return TypeConversion.ConvertToString(port.Value, CultureInfo.InvariantCulture);
        }
    }
}
