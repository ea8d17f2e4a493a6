namespace Sollemex.LogicModule.Editor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
    using IdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject;
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Logging;
    using Selsatia.Sollemex.Universal.Model;
    using Selsatia.Sollemex.Universal.Types;
    using Sollemex.LogicModule.Editor.Engine;
    using Sollemex.LogicModule.Editor.Models;

    using global::LogicModule.ObjectModel.TypeSystem;

    using log4net;

    using Telerik.Windows.Data;

    /// <summary>
    /// Runs after a node model is parsed: rebuilds or reconfigures its runtime from stored input
    /// values, binds data points to its ports and restores port settings.
    /// </summary>
    public class NodeModelPostParserProcessor : IPostParserProcessor
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(NodeModelPostParserProcessor));

        private readonly EditorTypeManager editorTypeManager;
        private readonly DataPointFactory dataPointFactory;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IEditorNodeRuntimeFactory runtimeFactory;

        public NodeModelPostParserProcessor(IRepositoryFactory repositoryFactory, IEditorNodeRuntimeFactory runtimeFactory, EditorTypeManager editorTypeManager, DataPointFactory dataPointFactory)
        {
            this.repositoryFactory = repositoryFactory;
            this.runtimeFactory = runtimeFactory;
            this.editorTypeManager = editorTypeManager;
            this.dataPointFactory = dataPointFactory;
        }

        public bool CanExecute(IServiceObject serviceObject)
        {
            return serviceObject is NodeModel;
        }

        public void Execute(IServiceObject serviceObject)
        {
            var node = (NodeModel)serviceObject;
            // The repository is disposed when the update ends, so lookups and saves made during
            // the update use this one instance.
            using (var repository = this.repositoryFactory.CreateRepository())
            {
                this.UpdateNodeModel(node, repository);
            }
        }

        /// <summary>
        /// Walks ports recursively; a port whose Value is a list of port models is a structure, and
        /// its entry in values is a dictionary keyed by sub-port name; a structure without one is
        /// skipped.
        /// </summary>
        private static void SetDataPointsOnPortModels(IRepository repository, IEnumerable<PortModel> inputs, IDictionary<string, object> values, string nodeUri)
        {
            foreach (PortModel input in inputs)
            {
                // Because a port model can be a container for structures with sub port models we must check for this case.
                var inputPortModels = input.Value as IEnumerable<PortModel>;
                if (inputPortModels != null)
                {
                    object structValue;
                    if (values.TryGetValue(input.Name, out structValue) && structValue is IDictionary<string, object>)
                    {
                        SetDataPointsOnPortModels(repository, inputPortModels, (IDictionary<string, object>)structValue, nodeUri);
                    }
                }
                else if (!values.ContainsKey(input.Name) && input.SourceEntity != null)
                {
                    // In case that the name isn't in the values, but there is still a source entity attached to the port, we must set it to null.
                    input.SourceEntity = null;
                }
                else
                {
                    object entity;
                    if (values.TryGetValue(input.Name, out entity))
                    {
                        var link = entity as EntityLink;
                        if (link != null)
                        {
                            // Re-resolves only when nothing is attached or the stored link, resolved
                            // against the node's own URI, points elsewhere, so an already matching
                            // entity is kept as is.
                            var linkId = link.GetIdObject(nodeUri, QualifiedName.Projects);
                            if (input.SourceEntity == null || input.SourceEntity.Id.Uri.ToString() != linkId?.Uri.ToString())
                            {
                                // An empty relative URI clears the binding instead of looking up
                                // an entity.
                                input.SourceEntity = string.IsNullOrEmpty(link.RelativeUri) ? null : repository.GetById<IServiceObject>(linkId);
                                input.SourceEntityType = link.EntityType;
                            }
                        }
                        else
                        {
                            // A stored value that is not an entity link means the port holds a
                            // plain value, so any data point binding is dropped.
                            input.SourceEntity = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces entity links in place, recursing into nested structure dictionaries, so the
        /// runtime receives resolved data points instead of links; links that are empty or cannot
        /// be resolved become null.
        /// </summary>
        private void SetReplaceValues(IRepository repository, IDictionary<string, object> values, NodeModel node)
        {
            // Iterate over a copy of the key set (values can be modified).
            foreach (var key in values.Keys.ToArray())
            {
                // check if the value is a dictionary as well
                var subDictionary = values[key] as IDictionary<string, object>;
                if (subDictionary != null)
                {
                    this.SetReplaceValues(repository, (IDictionary<string, object>)values[key], node);
                    continue;
                }

                if (values[key] is EntityLink)
                {
                    var entityLink = (EntityLink)values[key];
                    if (string.IsNullOrEmpty(entityLink.RelativeUri))
                    {
                        values[key] = null;
                        continue;
                    }

                    // The link's Id is built relative to this node's own URI.
                    var obj = repository.GetById<IServiceObject>(entityLink.GetIdObject(node.Id.Uri.ToString(), QualifiedName.Projects));
                    if (obj != null)
                    {
                        values[key] = this.dataPointFactory.Create(obj, entityLink.EntityType);
                    }
                    else
                    {
                        values[key] = null;
                    }
                }
            }
        }

        private void ApplyNodeConfiguration(NodeModel node, IRepository repository, Dictionary<string, object> values)
        {
            // An existing runtime is reconfigured rather than rebuilt; on an invalid configuration
            // the error is logged and the node is saved, and no retry is made here.
            if (node.NodeRuntime != null)
            {
                // When applying the configuration we try to write it as far as possible (i.e. for structures (IDictionary<string, object>)) as there are also
                // the input ports applied which would be otherwise lost. We throw here with the removed ones so the caller can update the state if needed.
                try
                {
                    node.NodeRuntime.ApplyConfiguration(values);
                }
                catch (global::LogicModule.Engine.Core.InvalidConfigurationException ex)
                {
                    Log.Error("Error while applying configuration", ex);
                    repository.Update(node);
                    repository.SaveChanges();
                }
            }
            else
            {
                // Retries runtime creation, dropping the items reported invalid each time, until
                // it succeeds, values become empty, or a non-configuration error occurs. Each pass
                // removes entries; a failure that removes none is passed to the caller.
                while (true)
                {
                    try
                    {
                        // Until this call the port models are created (just by structure).
                        node.NodeRuntime = NodeModel.CreateNodeRuntime(node.FullTypeName, node.Version, values, this.runtimeFactory);
                    }
                    catch (global::LogicModule.Engine.Core.InvalidConfigurationException ex)
                    {
                        Log.Error("Error while creating node instance configuration", ex);

                        // With nothing left to remove, retrying cannot help, so the exception is
                        // passed to the caller.
                        if (!values.Any())
                        {
                            throw;
                        }

                        // When internally failing we remove the items and try the whole thing again by applying the configuration.
                        // Over time the whole structure will be fixed.
                        var removed = false;
                        foreach (var invalidItem in ex.InvalidItems)
                        {
                            removed |= values.Remove(invalidItem);
                        }

                        if (!removed)
                        {
                            throw;
                        }

                        // Persists the node after each removal so the trimmed configuration is
                        // saved.
                        repository.Update(node);
                        repository.SaveChanges();
                        continue;
                    }
                    catch (TypeLoadException ex)
                    {
                        Log.Error("Error while creating node instance", ex);
                    }
                    catch (InvalidOperationException ex)
                    {
                        Log.Error("Error while creating node instance", ex);
                    }
                    catch (TargetInvocationException ex)
                    {
                        Log.Error("Error while creating node instance", ex);
                    }
                    catch (global::LogicModule.Engine.Core.LogicNodeException ex)
                    {
                        Log.Error("Error while creating node instance", ex);
                    }
                    // Any other creation failure is only logged; the runtime stays null and the
                    // later port setup is skipped.
                    break;
                }
            }
        }

        private void SetInputMetadata(NodeModel node)
        {
            foreach (var port in node.NodeRuntime.Inputs)
            {
                if (node.InputDataHolder.ContainsKey(port.Name))
                {
                    var inputDataHolder = node.InputDataHolder[port.Name];
                    if (inputDataHolder.IsVisible != null)
                    {
                        port.IsVisible = inputDataHolder.IsVisible.Value;
                    }

                    if (inputDataHolder.IsInput != null)
                    {
                        port.IsInput = inputDataHolder.IsInput.Value;
                    }
                    
                    if (inputDataHolder.IsConnected != null)
                    {
                        port.IsConnected = inputDataHolder.IsConnected.Value;
                    }

                    if (!string.IsNullOrEmpty(inputDataHolder.EffectivePortType))
                    {
                        port.EffectivePortType = this.editorTypeManager.GetPortType(inputDataHolder.EffectivePortType);
                    }

                    // With no stored minimal type, an input port that is marked as input falls
                    // back to its own port type instance; otherwise the minimal type is null.
                    port.MinimalPortType = string.IsNullOrEmpty(inputDataHolder.MinimalPortType) ? inputDataHolder.IsInput == true ? port.PortTypeInstance : null : this.editorTypeManager.GetPortType(inputDataHolder.MinimalPortType);
                }
            }
        }

        private void SetOutputMetadata(NodeModel node)
        {
            foreach (var port in node.NodeRuntime.Outputs)
            {
                if (node.OutputDataHolder.ContainsKey(port.Name))
                {
                    var outputDataHolder = node.OutputDataHolder[port.Name];
                    if (outputDataHolder.IsVisible != null)
                    {
                        port.IsVisible = outputDataHolder.IsVisible.Value;
                    }

                    if (outputDataHolder.IsConnected != null)
                    {
                        port.IsConnected = outputDataHolder.IsConnected.Value;
                    }

                    if (!string.IsNullOrEmpty(outputDataHolder.EffectivePortType))
                    {
                        port.EffectivePortType = this.editorTypeManager.GetPortType(outputDataHolder.EffectivePortType);
                    }

                    // Unlike inputs, outputs get no fallback, so a missing stored minimal type
                    // always clears it.
                    port.MinimalPortType = string.IsNullOrEmpty(outputDataHolder.MinimalPortType) ? null : this.editorTypeManager.GetPortType(outputDataHolder.MinimalPortType);
                }
            }
        }

        /// <summary>
        /// Updates the node.
        /// </summary>
        /// <param name="node">
        /// The instance that should be initialized.
        /// </param>
        /// <param name="repository">
        /// The source repository.
        /// </param>
        private void UpdateNodeModel(NodeModel node, IRepository repository)
        {
            // Without stored input data there is nothing to restore, so the node is left untouched
            // and no property change is raised.
            if (node.InputDataHolder == null)
            {
                return;
            }

            // Extract the values by extracting the values of the input data holder.
            var values = node.InputDataHolder.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Value);

            // Resolve all static data points as that's the only things needed for the node runtime to be valid.
            this.SetReplaceValues(repository, values, node);

            // Apply configuration while creating the node runtime.
            this.ApplyNodeConfiguration(node, repository, values);

            // Null check needed because the structure could be null.
            if (node.InputDataHolder == null)
            {
                // Creating or configuring the runtime may clear the input data holder, in which
                // case port binding is skipped.
                return;
            }

            // It could happen that one of the structure elements are not applied (i.e. when the structure (and so the port
            // models) got changed. In this case there is a new dictionary according to the available input port models.
            var inputValues = node.InputDataHolder.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Value);
            // Data points are bound from a fresh snapshot of the holder, which may differ from
            // values once structures were changed during creation.
            if (node.NodeRuntime != null)
            {
                // Set data points on port models.
                SetDataPointsOnPortModels(repository, node.NodeRuntime.Inputs.OfType<PortModel>(), inputValues, node.Id.Uri.ToString());

                // Set metadata (e.g. visibility).
                this.SetInputMetadata(node);
                this.SetOutputMetadata(node);

                // The holders are cleared only after a successful restore, so a node whose runtime
                // failed keeps its stored data for a later attempt.
                node.InputDataHolder = null;
                node.OutputDataHolder = null;
            }

            // By design - The property used in the editor UI.
            node.RaisePropertyChanged("_Parser");
        }
    }
}
