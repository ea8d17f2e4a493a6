/*
 * Converts scene set entities between the model and the Atom XML exchanged with the configuration
 * service. Create builds a SceneSetModel with the item's id and fills it through the base class's
 * Parse, which reaches InternalParse through an interpreter from the injected factory. Serialize
 * goes the other way and writes the model as a conf:SceneSet element inside
 * atom:entry/atom:content. UpdateProperties raises change notifications on four properties of the
 * model.
 */
namespace Sollemex.GdsChannels.Scenes.Models
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Xml.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces;
    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Repository;

    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.DataPoints;

    using GdsChannels.Common;

    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Interfaces;
    using Selsatia.Sollemex.Universal.Types;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

    /// <summary>
    /// The scene set model parser.
    /// </summary>
    public class SceneSetModelParser : ParserBase, IEntityParser
    {
        /// <summary>
        /// The configuration xml namespace.
        /// </summary>
        protected static readonly XNamespace C = XmlNamespace.Configuration;

        /// <summary>
        /// Factory from the constructor. CreateXmlInterpreter hands each element to it, so it
        /// decides how node lookups such as GetAggregatedNode and GetNodes behave.
        /// </summary>
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;

        /// <summary>
        /// Initializes a new instance of the <see cref="SceneSetModelParser"/> class.
        /// </summary>
        /// <param name="xmlInterpreterCreator">
        /// Creates the XML interpreter of an entry's content.
        /// </param>
        public SceneSetModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator)
        {
            this.xmlInterpreterCreator = xmlInterpreterCreator;
        }

        /// <summary>
        /// The category the registry names for scene set entries.
        /// </summary>
        public EntityType Category => EntityType.GroupAddress;

        /// <summary>
        /// The create.
        /// </summary>
        /// <param name="syndicationItem">
        /// The syndication item.
        /// </param>
        /// <returns>
        /// The <see cref="IServiceObject"/>.
        /// </returns>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            IServiceObject model = new SceneSetModel(syndicationItem.Id);
            this.Parse(model, syndicationItem);
            return model;
        }

        /// <summary>
        /// The serialize.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <returns>
        /// The <see cref="XElement"/>.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// Throws if model is null or if model is not a <see cref="SceneSetModel"/>
        /// </exception>
        public XNode Serialize(IServiceObject model)
        {
            if (!(model is SceneSetModel))
            {
                throw new ArgumentNullException("model");
            }

            var sceneSet = model as SceneSetModel;
            // Serializing changes the model: the trigger reference is rebuilt from the linked
            // object's id URI when an object is set, otherwise it becomes a relative link built
            // from null.
            sceneSet.TriggerDataPoint.Reference = sceneSet.TriggerDataPoint.Object != null ? EntityLink.FromAbsoluteUri(sceneSet.TriggerDataPoint.Object.Id.Uri.ToString(), "datapoint", QualifiedName.Projects) : EntityLink.FromRelativeUri(null, "datapoint");

            // Layout of the element: bools and dates use the invariant culture. Each scene entry's
            // Delay is written as TotalSeconds, so 1500 ms becomes "1.5", which
            // ParseSceneEntryModel turns back into a TimeSpan. A data point reference with no
            // object is written as a link built from an empty string.
            var posElement = new XElement(C + "SceneSet", 
                                      new XElement(C + "EntityId", sceneSet.Id.Id), 
                                      new XElement(C + "EntityName", "SceneSet"), 
                                      new XElement(C + "Created", sceneSet.Created.ToString(CultureInfo.InvariantCulture)), 
                                      new XElement(C + "LastModified", sceneSet.LastModified.ToString(CultureInfo.InvariantCulture)), 
                                      new XElement(C + "Author", sceneSet.Author), 
                                      new XElement(C + "Name", sceneSet.Name), 
                                      new XElement(C + "Enabled", sceneSet.Enabled.ToString(CultureInfo.InvariantCulture)), 
                                      new XElement(
                                          C + "Datapoints", 
                                          from dpRef in (sceneSet.DataPoints)
                                          select new XElement(C + "Id", EntityLink.FromAbsoluteUri(dpRef.Object == null ? string.Empty : dpRef.Object.Id.Uri.ToString(), "datapoint", QualifiedName.Projects).RelativeUri)), 
                                      new XElement(C + "DeviceId", sceneSet.DeviceId), 
                                      new XElement(C + "ChannelIdentifier", sceneSet.ChannelIdentifier), 
                                      new XElement(
                                          C + "Scenes", 
                                          from scene in sceneSet.Scenes
                                          select new XElement(
                                              C + "Scene", 
                                              new XElement(C + "Number", scene.Number.ToString(CultureInfo.InvariantCulture)), 
                                              new XElement(C + "Name", scene.Name), 
                                              new XElement(
                                                  C + "SceneEntries", 
                                                  from sceneEntry in scene.SceneEntries
                                                  select new XElement(
                                                      C + "SceneEntry", 
                                                      new XElement(C + "Id", sceneEntry.DataPoint.Id.Uri.ToString()), 
                                                      new XElement(C + "Value", sceneEntry.Value), 
                                                      new XElement(C + "Delay", sceneEntry.Delay.TotalSeconds.ToString(CultureInfo.InvariantCulture)), 
                                                      new XElement(C + "IsActive", sceneEntry.IsActive.ToString(CultureInfo.InvariantCulture)), 
                                                      new XElement(C + "LearnIn", sceneEntry.LearnIn.ToString(CultureInfo.InvariantCulture)))))), 
                                      new XElement(C + "TriggerDataPoint", sceneSet.TriggerDataPoint.Reference.RelativeUri));

            // The atom and conf prefixes are declared on the entry. The method returns the
            // document root, which is the atom:entry element, not the SceneSet element.
            var xmlDocument = new XDocument(new XElement(XmlNamespace.Atom + "entry", new XAttribute(XNamespace.Xmlns + "atom", XmlNamespace.Atom.NamespaceName), new XAttribute(XNamespace.Xmlns + "conf", C.NamespaceName), new XElement(XmlNamespace.Atom + "content", posElement)));

            return xmlDocument.Root;
        }

        /// <summary>
        /// The atom entry of the scene set, which <see cref="Serialize"/> builds.
        /// </summary>
        public XElement SerializeToAtom(IServiceObject model)
        {
            // The cast holds because Serialize returns the root XElement of the document it
            // builds.
            return (XElement)this.Serialize(model);
        }

        protected override IXmlInterpreter CreateXmlInterpreter(XElement element)
        {
            return this.xmlInterpreterCreator(element);
        }

        /// <summary>
        /// The update properties.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        protected override void UpdateProperties(IServiceObject model)
        {
            var sceneSetMonitorModel = model as SceneSetModel;

            if (model == null)
            {
                return;
            }

            // Only these four properties are notified. DeviceId, ChannelIdentifier and the trigger
            // reference are set by InternalParse without a notification here.
            sceneSetMonitorModel.NotifyProperty(() => sceneSetMonitorModel.Name);
            sceneSetMonitorModel.NotifyProperty(() => sceneSetMonitorModel.Scenes);
            sceneSetMonitorModel.NotifyProperty(() => sceneSetMonitorModel.DataPoints);
            sceneSetMonitorModel.NotifyProperty(() => sceneSetMonitorModel.Enabled);
        }

        /// <summary>
        /// The internal parse.
        /// </summary>
        /// <param name="model">
        /// The model.
        /// </param>
        /// <exception cref="InvalidOperationException">
        /// Throws if the cast of the model gives null. That means the model is NOT a scene set model.
        /// </exception>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject model)
        {
            // Any model that is not a SceneSetModel stops the parse before a property is touched.
            var sceneSet = model as SceneSetModel;
            if (sceneSet == null)
            {
                throw new InvalidOperationException("The scene set model is null. Can't run the internal parse");
            }

            // Each scalar node is optional. When the node is missing, the model keeps its current
            // value, so a partial entry updates only what it carries.
            if (xmlInterpreter.GetAggregatedNode("Name") != null)
            {
                sceneSet.Name = xmlInterpreter.GetAggregatedNode("Name").Value;
            }

            if (xmlInterpreter.GetAggregatedNode("DeviceId") != null)
            {
                sceneSet.DeviceId = xmlInterpreter.GetAggregatedNode("DeviceId").Value;
            }

            if (xmlInterpreter.GetAggregatedNode("ChannelIdentifier") != null)
            {
                sceneSet.ChannelIdentifier = xmlInterpreter.GetAggregatedNode("ChannelIdentifier").Value;
            }

            if (xmlInterpreter.GetAggregatedNode("TriggerDataPoint") != null)
            {
                // Only the relative link is stored. The trigger data point object itself is not
                // looked up here.
                var approvementLink = EntityLink.FromRelativeUri(xmlInterpreter.GetAggregatedNode("TriggerDataPoint").Value, "datapoint");
                sceneSet.TriggerDataPoint.Reference = approvementLink;
            }

            if (xmlInterpreter.GetAggregatedNode("Enabled") != null)
            {
                // An empty Enabled node keeps the current value. bool.Parse accepts the
                // "True"/"False" text Serialize writes and is case-insensitive, but any other text
                // throws a FormatException.
                if (!string.IsNullOrEmpty(xmlInterpreter.GetAggregatedNode("Enabled").Value))
                {
                    sceneSet.Enabled = bool.Parse(xmlInterpreter.GetAggregatedNode("Enabled").Value);
                }
            }

            // When at least one Datapoints node exists, the whole list is replaced by the children
            // of those nodes. An empty Datapoints element therefore leaves the list empty, while a
            // missing one leaves it unchanged. Each child's text becomes a relative data point
            // link.
            var nodes = xmlInterpreter.GetNodes("Datapoints").ToList();
            if (nodes.Any())
            {
                sceneSet.DataPoints.Clear();
                foreach (var node in nodes.Elements())
                {
                    sceneSet.DataPoints.Add(new EntityReference<IDataPointModel>() { Reference = EntityLink.FromRelativeUri(node.Value, "datapoint") });
                }
            }
           
            // Scenes follow the same replace-or-keep rule as data points. Each Scene node is
            // parsed on its own by ParseSceneModel.
            var sceneNodes = xmlInterpreter.GetNodes("Scene").ToList();
            if (sceneNodes.Any())
            {
                sceneSet.Scenes.Clear();
                foreach (var sceneNode in sceneNodes)
                {
                    sceneSet.Scenes.Add(ParseSceneModel(sceneNode));
                }
            }
        }

        private static SceneModel ParseSceneModel(XContainer sceneElement)
        {
            SceneModel sceneModel = new SceneModel();

            // Children are matched by local name only, so their namespace is ignored and unknown
            // children are skipped. If a name repeats, the last one wins. For SceneEntries this
            // holds because each occurrence clears the list first.
            foreach (var element in sceneElement.Elements())
            {
                if (element.Name.LocalName == "Number")
                {
                    // The int? conversion reads the text as an XML integer, and non-numeric text
                    // throws. A scene with no Number child keeps the number SceneModel starts
                    // with.
                    sceneModel.Number = (int?)element ?? -1;
                }

                if (element.Name.LocalName == "Name")
                {
                    sceneModel.Name = element.Value;
                }

                if (element.Name.LocalName == "SceneEntries")
                {
                    sceneModel.SceneEntries.Clear();
                    foreach (var sceneEntryElement in element.Elements())
                    {
                        sceneModel.SceneEntries.Add(ParseSceneEntryModel(sceneEntryElement));
                    }
                }
            }

            return sceneModel;
        }

        private static SceneEntryModel ParseSceneEntryModel(XContainer sceneEntryElement)
        {
            // The entry's data point is not set from this element. Only Value, Delay, IsActive and
            // LearnIn are read.
            SceneEntryModel sceneEntryModel = new SceneEntryModel();

            foreach (var element in sceneEntryElement.Elements())
            {
                if (element.Name.LocalName == "Value")
                {
                    sceneEntryModel.Value = element.Value;
                }

                if (element.Name.LocalName == "Delay")
                {
                    // The delay is read in seconds with XML number rules, for example "2.25" gives
                    // 2.25 seconds. This matches the TotalSeconds form Serialize writes.
                    sceneEntryModel.Delay = TimeSpan.FromSeconds((double)element);
                }

                if (element.Name.LocalName == "IsActive")
                {
                    // XElement's bool conversion takes the "True"/"False" text Serialize writes.
                    // Text that is not a boolean throws a FormatException.
                    sceneEntryModel.IsActive = (bool)element;
                }

                if (element.Name.LocalName == "LearnIn")
                {
                    sceneEntryModel.LearnIn = (bool)element;
                }
            }

            return sceneEntryModel;
        }
    }
}
