/*
 * Converts logic-node entities between their XML form and the editor's NodeModel, and builds or
 * reconfigures each node's runtime from the saved port values. InternalParse reads the type,
 * version, names, links and location, and turns each saved port into a DataHolder with its flags
 * and parsed value. UpdateNodeModel then opens a repository and replaces entity links in the input
 * values with data points. It applies the values to the existing runtime, or creates one and
 * retries with invalid items removed, then copies data points and port metadata from the holders
 * onto the runtime's ports. The holders are the state shared between parsing and runtime setup,
 * and they are dropped once a runtime exists. Serialize goes the other way, writing the node
 * fields and every input and output port of the runtime into the interpreter's XML.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LogicModule.Editor.Controller.Library;
using Sollemex.LogicModule.Editor.Engine;
using LogicModule.Engine.Core;
using LogicModule.ObjectModel.TypeSystem;
using LogicModule.ObjectModel.TypeSystem.Internal;
using Prism.Ioc;

namespace Sollemex.LogicModule.Editor.Models
{
    /// <summary>
    /// Parser for logic nodes.
    /// </summary>
    internal class LogicNodeParser : EntityParserBase, IEntityParser
    {
        /// <summary>
        /// The logger for this class.
        /// </summary>
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(LogicNodeParser));

        /// <summary>
        /// Name of the attribute that marks a null parameter value.
        /// </summary>
        private const string IsNullAttributeName = "IsNull";

        /// <summary>
        /// The base directory of the logic nodes.
        /// </summary>
        private readonly string baseDir;

        /// <summary>
        /// The runtime factory.
        /// </summary>
        private readonly IEditorNodeRuntimeFactory runtimeFactory;

        /// <summary>
        /// Manages the lookup of types.
        /// </summary>
        private readonly EditorTypeManager editorTypeManager;

        /// <summary>
        /// Creator of data points.
        /// </summary>
        private readonly Lazy<IDataPointFactory> dataPointFactory;

        /// <summary>
        /// Creator of repositories.
        /// </summary>
        private readonly Lazy<IRepositoryFactory> repositoryFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="LogicNodeParser"/> class.
        /// </summary>
        /// <param name="interpreterCreator">Creator of interpreters.</param>
        /// <param name="templateFetcher">The template fetcher.</param>
        /// <param name="runtimeFactory">The runtime factory.</param>
        /// <param name="repositoryFactory">Creator of repositories.</param>
        /// <param name="dataPointFactory">Creator of data points.</param>
        /// <param name="editorTypeManager">Manages the lookup of type.</param>
        public LogicNodeParser(Func<XElement, IXmlInterpreter> interpreterCreator, ITemplateFetcher templateFetcher, IEditorNodeRuntimeFactory runtimeFactory, Lazy<IRepositoryFactory> repositoryFactory, Lazy<IDataPointFactory> dataPointFactory, EditorTypeManager editorTypeManager)
            : base(interpreterCreator, templateFetcher)
        {
            this.runtimeFactory = runtimeFactory;
            this.repositoryFactory = repositoryFactory;
            this.dataPointFactory = dataPointFactory;
            this.editorTypeManager = editorTypeManager;

            this.baseDir = NodeLibraryController.BuildFolder(Controller.Settings.Default.LogicNodeFolder);
            // A missing trailing backslash is added to the folder from settings, so "Nodes"
            // becomes "Nodes\" and a file name can be appended directly.
            if (!this.baseDir.EndsWith("\\", StringComparison.Ordinal))
            {
                this.baseDir += "\\";
            }
        }

        /// <summary>
        /// Gets the type of entity that this parser can parse.
        /// </summary>
        /// <value>The type of entity.</value>
        public override EntityType Category
        {
            get { return EntityType.LogicNode; }
        }

        /// <summary>
        /// Creates the specified syndication item as a service object.
        /// </summary>
        /// <param name="syndicationItem">The syndication item.</param>
        /// <returns>The service object.</returns>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            // The model is built with the item's id and filled in place by the base Parse, and the
            // same instance is returned.
            NodeModel model = new NodeModel(syndicationItem.Id);
            Parse(model, syndicationItem);
            return model;
        }

        /// <summary>
        /// Creates the XML representation of the model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <returns>The XML.</returns>
        public override XNode Serialize(IServiceObject model)
        {
            // Only a NodeModel can be serialized: null or any other IServiceObject throws
            // InvalidOperationException before any XML is touched.
            NodeModel nodeModel = model as NodeModel;
            if (nodeModel == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            // The interpreter from the base class provides the template nodes filled below, and
            // its XmlFile is the result.
            IXmlInterpreter xmlInterpreter = this.BeginSerialize(model);

            // An empty or null name leaves the NodeName node as the template has it, whereas the
            // id, type and version are always written.
            if (!string.IsNullOrEmpty(nodeModel.Name))
            {
                xmlInterpreter.GetNode("NodeName").Value = nodeModel.Name;
            }

            xmlInterpreter.GetNode("EntityId").Value = nodeModel.Id.Id;

            // Invariant formatting keeps a decimal point (1.5, never 1,5) on every machine, which
            // matches how InternalParse reads X and Y back with GetCustomTypeValue<double>.
            xmlInterpreter.GetNode("X").Value = nodeModel.Location.X.ToString(CultureInfo.InvariantCulture);
            xmlInterpreter.GetNode("Y").Value = nodeModel.Location.Y.ToString(CultureInfo.InvariantCulture);
            xmlInterpreter.GetNode("Type").Value = nodeModel.FullTypeName;
            xmlInterpreter.GetNode("Version").Value = nodeModel.Version;
            xmlInterpreter.GetNode("IsConverter").Value = nodeModel.IsConverter.ToString(CultureInfo.InvariantCulture);
            xmlInterpreter.GetNode("FileContainerId").Value = nodeModel.FileContainerId;

            // These links are written only when not null, so an empty string is still written, and
            // InternalParse reads each back with GetNodeValue.
            if (nodeModel.ParentNode != null)
            {
                xmlInterpreter.GetNode("ParentNode").Value = nodeModel.ParentNode;
            }

            if (nodeModel.PortName != null)
            {
                xmlInterpreter.GetNode("PortName").Value = nodeModel.PortName;
            }

            if (nodeModel.PreviousNode != null)
            {
                xmlInterpreter.GetNode("PreviousNode").Value = nodeModel.PreviousNode;
            }

            if (nodeModel.NextNode != null)
            {
                xmlInterpreter.GetNode("NextNode").Value = nodeModel.NextNode;
            }

            // The flag is stored as an attribute only when true; InternalParse reads it from the
            // XmlFile element and treats its absence as false.
            if (nodeModel.NeedsRecalculationOfTypeInference)
            {
                xmlInterpreter.GetNode("LogicNode").Add(new XAttribute("TypeInferenceRequired", "true"));
            }

            // Ports are taken from the live runtime, so a model whose runtime was never created is
            // saved without any Parameter elements.
            if (nodeModel.NodeRuntime != null)
            {
                var inputs = xmlInterpreter.GetNode("Inputs");
                foreach (IPortModel input in nodeModel.NodeRuntime.Inputs)
                {
                    // SerializeParameter produces the value part (struct members, data point link
                    // or IsNull and Value), and the name and port flags are appended to it here.
                    XElement parameterNode = SerializeParameter(input);
                    parameterNode.Add(new XAttribute("Name", input.Name));
                    parameterNode.Add(new XAttribute("IsVisible", input.IsVisible.ToString(CultureInfo.InvariantCulture)));
                    if (input.EffectivePortType != null)
                    {
                        parameterNode.Add(new XAttribute("EffectivePortType", input.EffectivePortType.Name));
                    }

                    // IsInput is recorded only for ports declared PortType.Any; for other ports
                    // the attribute is absent and GenerateDataHolder leaves IsInput null, so the
                    // runtime's own setting is kept on load.
                    if (input.InputOrOutput == PortType.Any)
                    {
                        parameterNode.Add(new XAttribute("IsInput", input.IsInput.ToString(CultureInfo.InvariantCulture)));
                    }

                    // IsConnected is written only for ports currently acting as inputs, so an Any
                    // port switched to output loses this attribute.
                    if (input.IsInput)
                    {
                        parameterNode.Add(new XAttribute("IsConnected", input.IsConnected.ToString(CultureInfo.InvariantCulture)));
                    }

                    // Only the type name is stored; SetInputMetadata turns it back into a port
                    // type through the EditorTypeManager.
                    if (input.MinimalPortType != null)
                    {
                        parameterNode.Add(new XAttribute("MinimalPortType", input.MinimalPortType.Name));
                    }

                    inputs.Add(parameterNode);
                }

                var outputs = xmlInterpreter.GetNode("Outputs");
                foreach (IPortModel output in nodeModel.NodeRuntime.Outputs)
                {
                    // Output parameters carry no value, only the name and metadata, and unlike
                    // inputs they always record IsConnected.
                    XElement parameterNode = new XElement(XmlNamespace.Configuration + "Parameter");
                    parameterNode.Add(new XAttribute("Name", output.Name));
                    parameterNode.Add(new XAttribute("IsVisible", output.IsVisible.ToString(CultureInfo.InvariantCulture)));
                    parameterNode.Add(new XAttribute("IsConnected", output.IsConnected.ToString(CultureInfo.InvariantCulture)));
                    if (output.EffectivePortType != null)
                    {
                        parameterNode.Add(new XAttribute("EffectivePortType", output.EffectivePortType.Name));
                    }

                    if (output.MinimalPortType != null)
                    {
                        parameterNode.Add(new XAttribute("MinimalPortType", output.MinimalPortType.Name));
                    }

                    outputs.Add(parameterNode);
                }
            }

            return xmlInterpreter.XmlFile;
        }

        /// <summary>
        /// Internally parses the specified XML.
        /// </summary>
        /// <param name="xmlInterpreter">The XML interpreter.</param>
        /// <param name="model">The meta data for the configuration element that is being parsed.</param>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // The same guard as in Serialize: parsing into anything but a NodeModel throws.
            NodeModel nodeModel = model as NodeModel;
            if (nodeModel == null)
            {
                throw new InvalidOperationException("The model can not be null.");
            }

            // Type, version and the port holders are read only when both Type and Version exist;
            // otherwise InputDataHolder is not set here, and UpdateNodeModel returns early if it
            // is null.
            if (xmlInterpreter.GetNode("Type") != null && xmlInterpreter.GetNode("Version") != null)
            {
                nodeModel.FullTypeName = xmlInterpreter.GetNodeValue("Type");
                nodeModel.Version = xmlInterpreter.GetNodeValue("Version");

                var inputDataHolder = new Dictionary<string, DataHolder>();
                var inputNode = xmlInterpreter.GetNode("Inputs");
                if (inputNode != null)
                {
                    foreach (var parameterNode in inputNode.Elements())
                    {
                        // Each Parameter element yields its metadata from GenerateDataHolder and
                        // its value from ParseParameter; a missing Name attribute throws
                        // NullReferenceException, and a repeated name throws ArgumentException
                        // from Add.
                        var dataHolder = GenerateDataHolder(parameterNode);
                        dataHolder.Value = ParseParameter(parameterNode);
                        inputDataHolder.Add(parameterNode.Attribute("Name").Value, dataHolder);
                    }
                }

                nodeModel.InputDataHolder = inputDataHolder;

                var outputNode = xmlInterpreter.GetNode("Outputs");
                if (outputNode != null)
                {
                    // Outputs keep only metadata, since their values are not saved; without an
                    // Outputs node the OutputDataHolder is left as it was.
                    nodeModel.OutputDataHolder = outputNode.Elements().ToDictionary(e => e.Attribute("Name").Value, GenerateDataHolder);
                }
            }

            // These fields are read whether or not Type and Version were present.
            nodeModel.Name = xmlInterpreter.GetNodeValue("NodeName");
            nodeModel.FileContainerId = xmlInterpreter.GetNodeValue("FileContainerId");
            nodeModel.IsConverter = xmlInterpreter.GetCustomTypeValue<bool>("IsConverter");
            nodeModel.ParentNode = xmlInterpreter.GetNodeValue("ParentNode");
            nodeModel.PortName = xmlInterpreter.GetNodeValue("PortName");
            
            nodeModel.NextNode = xmlInterpreter.GetNodeValue("NextNode");
            nodeModel.PreviousNode = xmlInterpreter.GetNodeValue("PreviousNode");

            var typeInferenceRequired = xmlInterpreter.XmlFile.Attribute("TypeInferenceRequired");
            if (typeInferenceRequired != null)
            {
                // Convert.ToBoolean accepts "true" or "false" in any letter case and throws
                // FormatException on any other text.
                nodeModel.NeedsRecalculationOfTypeInference = Convert.ToBoolean(typeInferenceRequired.Value, CultureInfo.InvariantCulture);
            }
            else
            {
                nodeModel.NeedsRecalculationOfTypeInference = false;
            }

            // X and Y are read only when a Location node exists; otherwise the model's Location is
            // not changed.
            if (xmlInterpreter.HasNode("Location"))
            {
                double x = xmlInterpreter.GetCustomTypeValue<double>("X");
                double y = xmlInterpreter.GetCustomTypeValue<double>("Y");
                nodeModel.Location = new Point(x, y);
            }

            // Runtime setup comes last because it needs FullTypeName, Version and the holders that
            // were set above.
            this.UpdateNodeModel(nodeModel);
        }

        /// <summary>
        /// Update the fields in a XmlInterpreter model from the bound properties before saving.
        /// </summary>
        /// <param name="model">The model to update.</param>
        protected override void UpdateProperties(IServiceObject model)
        {
        }

        /// <summary>
        /// Sets the data points on port models.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="inputs">The input port models.</param>
        /// <param name="values">The values containing data points.</param>
        /// <param name="nodeUri">The URI of the node, which the saved links are relative to.</param>
        private static void SetDataPointsOnPortModels(IRepository repository, IEnumerable<IPortModel> inputs, IDictionary<string, object> values, string nodeUri)
        {
            // Walks the ports and the saved values in step, recursing into struct ports, and
            // decides each port's source entity from the saved value under its name.
            foreach (IPortModel portModel in inputs)
            {
                // A struct port exposes its members as port models in Value, and they are matched
                // against the nested dictionary that ParseStructParameter built.
                IEnumerable<IPortModel> enumerablePortModel = portModel.Value as IEnumerable<IPortModel>;
                if (enumerablePortModel != null)
                {
                    object structValue;
                    // When the saved value is not a dictionary, the members of the struct are left
                    // as they are.
                    if (values.TryGetValue(portModel.Name, out structValue) && structValue is IDictionary<string, object>)
                    {
                        SetDataPointsOnPortModels(repository, enumerablePortModel, (IDictionary<string, object>)structValue, nodeUri);
                    }
                }
                else if (!values.ContainsKey(portModel.Name) && portModel.SourceEntity != null)
                {
                    // A port with no saved value loses any source entity it had.
                    portModel.SourceEntity = null;
                }
                else
                {
                    object value;
                    if (values.TryGetValue(portModel.Name, out value))
                    {
                        EntityLink dataPointEntityLink = value as EntityLink;
                        if (dataPointEntityLink != null)
                        {
                            // The entity is fetched again only when the port has none or the saved
                            // URI, resolved against the node's own URI, differs from the current one.
                            var dataPointId = dataPointEntityLink.GetIdObject(nodeUri, QualifiedName.Projects);
                            if (portModel.SourceEntity == null || portModel.SourceEntity.Id.UriString != dataPointId?.UriString)
                            {
                                // An empty relative URI clears the source entity while the entity
                                // type is still taken from the link. A non-empty one is resolved
                                // against the node's URI and fetched from the repository.
                                portModel.SourceEntity = string.IsNullOrEmpty(dataPointEntityLink.RelativeUri) ? null : repository.GetById<IServiceObject>(dataPointId);
                                portModel.SourceEntityType = dataPointEntityLink.EntityType;
                            }
                        }
                        else
                        {
                            // A plain saved value such as a string or null means the port has no
                            // data point, so any source entity is cleared.
                            portModel.SourceEntity = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Parses the entity link parameter.
        /// </summary>
        /// <param name="parameterNode">The parameter node.</param>
        /// <returns>The entity link described by the parameter node.</returns>
        private static EntityLink ParseEntityLinkParameter(XElement parameterNode)
        {
            // The explicit string casts give null for a missing attribute instead of throwing, so
            // a parameter without Type still yields a link.
            return EntityLink.FromRelativeUri((string)parameterNode.Attribute("EntityId"), (string)parameterNode.Attribute("Type"));
        }

        /// <summary>
        /// Generates the data holder from a portNode.
        /// </summary>
        /// <param name="portNode">The port node to parse.</param>
        /// <returns>The data holder generated from the port node.</returns>
        private static DataHolder GenerateDataHolder(XElement portNode)
        {
            // Absent attributes leave the nullable flags null, which tells SetInputMetadata and
            // SetOutputMetadata to keep the runtime's own setting for that port.
            DataHolder dataHolder = new DataHolder();

            if (portNode.Attribute("IsVisible") != null)
            {
                // bool.Parse accepts the "True" and "False" that Serialize writes, in any letter
                // case, and throws FormatException on other text.
                dataHolder.IsVisible = bool.Parse(portNode.Attribute("IsVisible").Value);
            }

            if (portNode.Attribute("IsInput") != null)
            {
                dataHolder.IsInput = bool.Parse(portNode.Attribute("IsInput").Value);
            }

            if (portNode.Attribute("IsConnected") != null)
            {
                dataHolder.IsConnected = bool.Parse(portNode.Attribute("IsConnected").Value);
            }

            if (portNode.Attribute("EffectivePortType") != null)
            {
                dataHolder.EffectivePortType = portNode.Attribute("EffectivePortType").Value;
            }

            // MinimalPortType is always assigned, null when the attribute is absent, so the
            // metadata setters can tell "not recorded" from a name.
            dataHolder.MinimalPortType = portNode.Attribute("MinimalPortType") != null ? portNode.Attribute("MinimalPortType").Value : null;

            return dataHolder;
        }

        /// <summary>
        /// Parses the parameter from the specified node.
        /// </summary>
        /// <param name="parameterNode">The parameter node.</param>
        /// <returns>The parameter from the specified node.</returns>
        private static object ParseParameter(XElement parameterNode)
        {
            // Struct
            if (parameterNode.HasElements)
            {
                // The checks run in a fixed order: child elements make a struct, then IsNull, then
                // EntityId, then Value. A struct serialized with a null value has no children or
                // attributes at all and so comes back as null through the missing Value.
                return ParseStructParameter(parameterNode);
            }

            // The comparison is case-sensitive and matches the "TRUE" that SerializeParameter
            // writes; "true" would not count as null and would fall through to Value.
            if (parameterNode.Attribute(IsNullAttributeName) != null && parameterNode.Attribute(IsNullAttributeName).Value.Equals("TRUE"))
            {
                return null;
            }

            if (parameterNode.Attribute("EntityId") != null)
            {
                // Data point parameters carry EntityId but no IsNull, so they reach this branch
                // and become an EntityLink even when EntityId is empty.
                return ParseEntityLinkParameter(parameterNode);
            }

            if (parameterNode.Attribute("Value") == null)
            {
                return null;
            }

            // Scalar values are returned as the raw attribute text, for example "TRUE" for a bool
            // or "0.1" for a double.
            return parameterNode.Attribute("Value").Value;
        }

        /// <summary>
        /// Parses the struct parameter from the specified node.
        /// </summary>
        /// <param name="parameterNode">The parameter node.</param>
        /// <returns>The struct parameter from the specified node.</returns>
        private static Dictionary<string, object> ParseStructParameter(XElement parameterNode)
        {
            // Members are keyed by their Name attribute, and a repeated name keeps the last value.
            // A member without Name makes the indexer throw ArgumentNullException.
            var values = new Dictionary<string, object>();
            foreach (var subParameterNode in parameterNode.Elements())
            {
                string memberName = (string)subParameterNode.Attribute("Name");
                // Member values are parsed with ParseParameter, so structs nest to any depth.
                values[memberName] = ParseParameter(subParameterNode);
            }

            return values;
        }

        /// <summary>
        /// Serializes the parameter.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns>The serialized parameter.</returns>
        private static XElement SerializeParameter(IPortModel port)
        {
            // Structs and data points are handled first because neither writes IsNull; every other
            // port type gets IsNull plus an optional Value.
            if (port.PortTypeInstance is StructPortType)
            {
                return SerializeStructParameter(port);
            }

            if (port.PortTypeInstance is DataPointPortType)
            {
                var dataPointSerialized = new XElement(XmlNamespace.Configuration + "Parameter", new XAttribute("Type", "datapoint"));
                if (port.SourceEntity != null)
                {
                    // The data point's absolute URI is stored relative to the projects root, and
                    // ParseEntityLinkParameter reads it back with FromRelativeUri.
                    dataPointSerialized.Add(new XAttribute("EntityId", EntityLink.FromAbsoluteUri(port.SourceEntity.Id.UriString, "datapoint", QualifiedName.Projects).RelativeUri));
                }
                else
                {
                    // An unbound data point is saved with an empty EntityId. It is parsed back as
                    // a link with an empty RelativeUri, which SetReplaceValues turns into null.
                    dataPointSerialized.Add(new XAttribute("EntityId", string.Empty));
                }

                return dataPointSerialized;
            }

            var parameter = new XElement(XmlNamespace.Configuration + "Parameter");
            // IsNull is "TRUE" or "FALSE" in upper case, the exact text ParseParameter compares
            // against.
            parameter.Add(new XAttribute(IsNullAttributeName, (port.Value == null).ToString().ToUpperInvariant()));

            if (port.PortTypeInstance is BoolPortType)
            {
                if (port.Value != null)
                {
                    // Bools are stored upper case as well, "TRUE" or "FALSE".
                    parameter.Add(new XAttribute("Value", port.Value.ToString().ToUpperInvariant()));
                }

                return parameter;
            }

            if (port.PortTypeInstance is DoublePortType && port.Value is double)
            {
                if (port.Value != null)
                {
                    double d = (double)port.Value;

                    // The "r" round-trip format writes a double so it parses back to the same
                    // value, for example 0.1 stays "0.1" and not a rounded form.
                    parameter.Add(new XAttribute("Value", d.ToString("r", CultureInfo.InvariantCulture)));
                }

                return parameter;
            }
            else
            {
                if (port.Value != null)
                {
                    // Every other type, and a double port whose value is not a double, goes
                    // through TypeConversion with the invariant culture.
                    parameter.Add(new XAttribute("Value", TypeConversion.ConvertToString(port.Value, CultureInfo.InvariantCulture)));
                }

                return parameter;
            }
        }

        /// <summary>
        /// Serializes the struct parameter.
        /// </summary>
        /// <param name="port">The port.</param>
        /// <returns>The serialized struct port.</returns>
        private static XElement SerializeStructParameter(IPortModel port)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            var serialized = new XElement(XmlNamespace.Configuration + "Parameter");
            if (port.Value == null)
            {
                // A struct with a null value is written as a bare element, which ParseParameter
                // reads back as null.
                return serialized;
            }

            foreach (var member in port.Members)
            {
                // Each member is serialized recursively and tagged with its Name, which becomes
                // the dictionary key in ParseStructParameter.
                var parameterXml = SerializeParameter(member);
                parameterXml.Add(new XAttribute("Name", member.Name));
                serialized.Add(parameterXml);
            }

            return serialized;
        }

        /// <summary>
        /// Sets the replace values.
        /// </summary>
        /// <param name="repository">The repository.</param>
        /// <param name="values">The values.</param>
        /// <param name="node">The node.</param>
        private void SetReplaceValues(IRepository repository, IDictionary<string, object> values, NodeModel node)
        {
            // The keys are copied first so entries can be replaced while walking the dictionary.
            foreach (var key in values.Keys.ToArray())
            {
                if (values[key] is IDictionary<string, object>)
                {
                    // Nested dictionaries are copied before they are changed, because they are the
                    // same objects held in InputDataHolder. UpdateNodeModel later rebuilds values
                    // from those holders and needs their EntityLinks to stay unchanged for
                    // SetDataPointsOnPortModels.
                    var nestedValues = new Dictionary<string, object>((IDictionary<string, object>)values[key]);
                    values[key] = nestedValues;
                    this.SetReplaceValues(repository, nestedValues, node);
                }
                else if (values[key] is EntityLink)
                {
                    EntityLink entityLink = (EntityLink)values[key];
                    // A link with an empty relative URI becomes null. Otherwise the entity is
                    // looked up relative to the node's URI and wrapped as a data point, and a
                    // missing entity also gives null. Values of other kinds pass through
                    // unchanged.
                    if (string.IsNullOrEmpty(entityLink.RelativeUri))
                    {
                        values[key] = null;
                    }
                    else
                    {
                        var entity = repository.GetById<IServiceObject>(entityLink.GetIdObject(node.Id.UriString, QualifiedName.Projects));
                        if (entity != null)
                        {
                            var dataPoint = this.dataPointFactory.Value.Create(entity, entityLink.EntityType);
                            values[key] = dataPoint;
                        }
                        else
                        {
                            values[key] = null;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies configuration to the node runtime.
        /// </summary>
        /// <param name="node">The node to act on.</param>
        /// <param name="repository">The repository.</param>
        /// <param name="values">The values.</param>
        private void ApplyNodeConfiguration(NodeModel node, IRepository repository, Dictionary<string, object> values)
        {
            // An existing runtime is reconfigured in place. If that throws
            // InvalidConfigurationException, the error is logged and the node is saved, but the
            // configuration is not retried.
            if (node.NodeRuntime != null)
            {
                try
                {
                    node.NodeRuntime.ApplyConfiguration(values);
                }
                catch (InvalidConfigurationException icex)
                {
                    Log.Error("Error while applying configuration", icex);
                    repository.Update(node);
                    repository.SaveChanges(false);
                }
            }
            else
            {
                // With no runtime yet, creation is retried until it succeeds, hits a
                // non-configuration error, or has nothing left to remove.
                while (true)
                {
                    try
                    {
                        node.NodeRuntime = NodeModel.CreateNodeRuntime(node.FullTypeName, node.Version, values, this.runtimeFactory) ?? node.NodeRuntime;
                        break;
                    }
                    catch (InvalidConfigurationException icex)
                    {
                        Log.Error("Error while creating node instance configuration", icex);
                        // With no values left there is nothing to remove, so the exception is
                        // rethrown.
                        if (!values.Any())
                        {
                            throw;
                        }

                        // Removing the named items changes the next attempt's configuration; the
                        // node is then saved. A failure that removes none is passed on.
                        var removed = false;
                        // Example: with values {A, B} and an exception naming B, B is removed, the
                        // node is saved and creation is retried with {A}. If the exception names
                        // only C, nothing is removed and it is rethrown. Removal affects only this
                        // dictionary, not InputDataHolder.
                        foreach (string invalidItem in icex.InvalidItems)
                        {
                            removed |= values.Remove(invalidItem);
                        }

                        if (!removed)
                        {
                            throw;
                        }

                        repository.Update(node);
                        repository.SaveChanges(false);
                    }
                    catch (TypeLoadException ex)
                    {
                        // These failures are logged and end the loop with NodeRuntime still null,
                        // so UpdateNodeModel skips port setup and keeps the holders.
                        Log.Error("Error while creating node instance", ex);
                        break;
                    }
                    catch (InvalidOperationException ex)
                    {
                        Log.Error("Error while creating node instance", ex);
                        break;
                    }
                    catch (TargetInvocationException ex)
                    {
                        Log.Error("Error while creating node instance", ex);
                        break;
                    }
                    catch (LogicNodeException ex)
                    {
                        Log.Error("Error while creating node instance", ex);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the input metadata.
        /// </summary>
        /// <param name="node">The node.</param>
        private void SetInputMetadata(NodeModel node)
        {
            // Only ports with a saved holder are touched, and each flag is applied only if it was
            // recorded.
            foreach (var port in node.NodeRuntime.Inputs)
            {
                if (node.InputDataHolder.ContainsKey(port.Name))
                {
                    var dataHolder = node.InputDataHolder[port.Name];
                    if (dataHolder.IsVisible.HasValue)
                    {
                        port.IsVisible = dataHolder.IsVisible.Value;
                    }

                    if (dataHolder.IsInput.HasValue)
                    {
                        port.IsInput = dataHolder.IsInput.Value;
                    }

                    if (dataHolder.IsConnected.HasValue)
                    {
                        port.IsConnected = dataHolder.IsConnected.Value;
                    }

                    if (!string.IsNullOrEmpty(dataHolder.EffectivePortType))
                    {
                        port.EffectivePortType = this.editorTypeManager.GetPortType(dataHolder.EffectivePortType);
                    }

                    // A recorded name is looked up. Otherwise a port recorded as an input gets its
                    // own PortTypeInstance, and one recorded as not an input, or with no IsInput
                    // at all, gets null.
                    port.MinimalPortType = string.IsNullOrEmpty(dataHolder.MinimalPortType)
                                               ? dataHolder.IsInput == true ? port.PortTypeInstance : null
                                               : this.editorTypeManager.GetPortType(dataHolder.MinimalPortType);
                }
            }
        }

        /// <summary>
        /// Sets the output metadata.
        /// </summary>
        /// <param name="node">The node.</param>
        private void SetOutputMetadata(NodeModel node)
        {
            foreach (var port in node.NodeRuntime.Outputs)
            {
                // Outputs have no IsInput, so only visibility, connection and the port types are
                // restored.
                if (node.OutputDataHolder.ContainsKey(port.Name))
                {
                    var dataHolder = node.OutputDataHolder[port.Name];
                    if (dataHolder.IsVisible.HasValue)
                    {
                        port.IsVisible = dataHolder.IsVisible.Value;
                    }

                    if (dataHolder.IsConnected.HasValue)
                    {
                        port.IsConnected = dataHolder.IsConnected.Value;
                    }

                    if (!string.IsNullOrEmpty(dataHolder.EffectivePortType))
                    {
                        port.EffectivePortType = this.editorTypeManager.GetPortType(dataHolder.EffectivePortType);
                    }

                    // Without a recorded minimal type the output's MinimalPortType is set to null.
                    port.MinimalPortType = !string.IsNullOrEmpty(dataHolder.MinimalPortType) ? this.editorTypeManager.GetPortType(dataHolder.MinimalPortType) : null;
                }
            }
        }

        /// <summary>
        /// Updates the node model.
        /// </summary>
        /// <param name="node">The node to update.</param>
        private void UpdateNodeModel(NodeModel node)
        {
            // The repository lives for the whole update and is disposed at the end, also on the
            // early returns.
            using (var repository = this.repositoryFactory.Value.CreateRepository())
            {
                if (node.InputDataHolder == null)
                {
                    // Without holders there are no saved values, so the runtime is neither created
                    // nor configured.
                    return;
                }

                // A new top-level dictionary is built so that SetReplaceValues and the removals in
                // ApplyNodeConfiguration leave the holders' values as they are.
                var values = node.InputDataHolder.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Value);
                this.SetReplaceValues(repository, values, node);
                this.ApplyNodeConfiguration(node, repository, values);

                if (node.InputDataHolder == null)
                {
                    return;
                }

                // A second copy is made from the holders, still with the original EntityLinks and
                // with any items that were removed during configuration.
                var dataPointValues = node.InputDataHolder.ToDictionary(kvp => kvp.Key, kvp => kvp.Value.Value);
                if (node.NodeRuntime != null)
                {
                    SetDataPointsOnPortModels(repository, node.NodeRuntime.Inputs, dataPointValues, node.Id.UriString);
                    this.SetInputMetadata(node);
                    this.SetOutputMetadata(node);

                    // The holders are cleared only once a runtime exists, so after a failed
                    // creation they remain on the model.
                    node.InputDataHolder = null;
                    node.OutputDataHolder = null;
                }

                // This is raised on every path that reaches this point, whether or not a runtime
                // was created.
                node.RaisePropertyChanged("_Parser");
            }
        }

        /// <summary>
        /// A class used to hold data after the deserialization.
        /// </summary>
        public class DataHolder
        {
            /// <summary>
            /// Gets or sets a value indicating whether this parameter an input.
            /// </summary>
            internal bool? IsInput { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this parameter is visible.
            /// </summary>
            internal bool? IsVisible { get; set; }

            /// <summary>
            /// Gets or sets the value.
            /// </summary>
            internal object Value { get; set; }

            /// <summary>
            /// Gets or sets a value indicating whether this parameter is connected.
            /// </summary>
            internal bool? IsConnected { get; set; }

            /// <summary>
            /// Gets or sets the effective port type.
            /// </summary>
            internal string EffectivePortType { get; set; }

            /// <summary>
            /// Gets or sets the minimal port type.
            /// </summary>
            internal string MinimalPortType { get; set; }
        }
    }
}
