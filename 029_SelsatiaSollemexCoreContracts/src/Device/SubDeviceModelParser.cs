/*
 * Converts sub-device entities between their XML form and ISubDeviceModel. CanExecute decides
 * whether content belongs to this parser. Create makes a SubDeviceModel and fills it through the
 * inherited Parse, while InternalParse reads system type, version information, application types,
 * constraints, master flags, parameters and slot definitions. Serialize writes the same sections
 * back into the interpreter's document, skipping sections whose model value is null. Parameter
 * reading and writing go through one IParameterModelsParser created in the constructor, and slot
 * definitions go through the injected ISlotDefinitionsModelParser.
 */
namespace Selsatia.Sollemex.Core.Contracts.Device
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Xml.Linq;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Parameter;
    using Selsatia.Sollemex.Core.Contracts.SlotDefinitions;
    using Selsatia.Sollemex.NotTranslatedResources;
    using Selsatia.Sollemex.Universal.Extensions;
    using Selsatia.Sollemex.Universal.Infrastructure;
    using Selsatia.Sollemex.Universal.Types;

    public class SubDeviceModelParser : EntityParserBase, ISubDeviceModelParser
    {
        /// <summary>
        /// Computed once per type from ISubDeviceModel and handed to parameterModelsParserCreator,
        /// so every instance's parameter parser works on the same generic parameter set name.
        /// </summary>
        private static readonly string GenericParameterSetName = GenericParameterSetNames.GetParameterSetName(typeof(ISubDeviceModel));

        /// <summary>
        /// These attribute names are used both when reading (ParseVersionInformation) and when
        /// writing (AddVersionInformations); changing one without the other breaks the round trip.
        /// </summary>
        private const string VersionInformationKeyName = "name";

        private const string VersionInformationKeyVersion = "version";

        private const string VersionInformationKeyType = "type";

        private readonly IParameterModelsParser parameterModelsParser;

        /// <summary>
        /// Passed to every SubDeviceModel built in Create, so each model can produce its own
        /// parameter sets model.
        /// </summary>
        private readonly Func<IParameterSetsModel> parameterSetsCreator;

        private readonly ISlotDefinitionsModelParser slotDefinitionsModelParser;

        /// <summary>
        /// The parameter parser is created here once and shared by all Parse and Serialize calls on
        /// this instance.
        /// </summary>
        public SubDeviceModelParser(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, ITemplateFetcher xmlGenerator, Func<string, IParameterModelsParser> parameterModelsParserCreator, Func<IParameterSetsModel> parameterSetsCreator, ISlotDefinitionsModelParser slotDefinitionsModelParser)
            : base(xmlInterpreterCreator, xmlGenerator)
        {
            this.parameterSetsCreator = parameterSetsCreator;
            this.slotDefinitionsModelParser = slotDefinitionsModelParser;
            this.parameterModelsParser = parameterModelsParserCreator(GenericParameterSetName);
        }

        public override EntityType Category => EntityType.Device;

        /// <summary>
        /// Content is claimed only when it has an ApplicationTypes node and its SystemType is not
        /// Alarm. Without that node, the result is false and SystemType is never read.
        /// </summary>
        public override bool CanExecute(XElement content)
        {
            IXmlInterpreter xmlInterpreter = this.CreateXmlInterpreter(content);
            if (xmlInterpreter.HasNode("ApplicationTypes"))
            {
                return !xmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType").Equals(SystemTypeEnum.Alarm);
            }

            return false;
        }

        /// <summary>
        /// The model takes the syndication item's id, and the inherited Parse fills in the rest
        /// before the model is returned.
        /// </summary>
        public override IServiceObject Create(SimpleSyndicationItem syndicationItem)
        {
            var model = new SubDeviceModel(syndicationItem.Id, this.parameterSetsCreator);
            this.Parse(model, syndicationItem);
            return model;
        }

        /// <summary>
        /// Any model that is not an ISubDeviceModel, including null, throws ArgumentNullException.
        /// Version information, constraints, application types and slot definitions are written
        /// only when the model's value is non-null.
        /// </summary>
        public override XNode Serialize(IServiceObject model)
        {
            var subDevice = model as ISubDeviceModel;
            if (subDevice == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            var xmlInterpreter = this.BeginSerialize(model);
            xmlInterpreter.SetCustomTypeNode("SystemType", subDevice.SystemType);
            xmlInterpreter.SetCustomTypeNode("IsVisuMaster", subDevice.IsVisuMaster);
            xmlInterpreter.SetCustomTypeNode("IsFeatureMaster", subDevice.IsFeatureMaster);

            if (subDevice.DeviceVersionInformation != null)
            {
                this.SerializeVersionInformations(xmlInterpreter, subDevice.DeviceVersionInformation);
            }

            if (subDevice.DeviceConstraints != null)
            {
                this.SerializeConstraints(xmlInterpreter, subDevice.DeviceConstraints);
            }

            if (subDevice.ApplicationTypes != null)
            {
                this.SerializeApplicationTypes(xmlInterpreter, subDevice.ApplicationTypes);
            }

            XElement parameterSetsElement;
            IEnumerable<XElement> firstLevelParameterElements;
            // The parameter parser returns two parts: the children of parameterSetsElement go into
            // ParameterSets, and the first-level parameter elements go into DeviceParameters.
            this.parameterModelsParser.Serialize(subDevice.ParameterSetsModel, subDevice.Parameters, out parameterSetsElement, out firstLevelParameterElements);
            xmlInterpreter.SetNodeElements("DeviceParameters", firstLevelParameterElements);
            xmlInterpreter.SetNodeElements("ParameterSets", parameterSetsElement.Elements());
            
            // Slot definitions are written as the single child of SlotsDefinitionsComposite and
            // only when the slot parser returns an element. InternalParse reads back exactly that
            // first child.
            if (subDevice.SlotDefinitions != null)
            {
                XElement slotDefinitionsElement = this.slotDefinitionsModelParser.Serialize(subDevice.SlotDefinitions);
                if (slotDefinitionsElement != null)
                {
                    xmlInterpreter.SetNodeElements("SlotsDefinitionsComposite", new[] { slotDefinitionsElement });
                }
            }

            return xmlInterpreter.XmlFile;
        }

        /// <summary>
        /// RemoveAll first drops the node's existing children and attributes, so repeated
        /// serialization does not pile up entries. Six groups are then added in a fixed order:
        /// AlarmConstraints is always empty and Sequences is not written. Element names must match
        /// the paths in ParseConstraints, for example "SceneSetDataPointsPerSceneSet" with a
        /// capital P, unlike the property SceneSetDatapointsPerSceneSet.
        /// </summary>
        public void SerializeConstraints(XElement node, IDeviceConstraints deviceConstraints)
        {            
            node.RemoveAll();

            var alarmConstraints = new XElement(XmlNamespace.Configuration + "AlarmConstraints");
            var deviceStack = new XElement(XmlNamespace.Configuration + "DeviceStackConstraints");
            var logicConstraints = new XElement(XmlNamespace.Configuration + "LogicConstraints");
            var scenesConstraints = new XElement(XmlNamespace.Configuration + "ScenesConstraints");
            var timerConstraints = new XElement(XmlNamespace.Configuration + "TimerConstraints");
            var visualizationConstraints = new XElement(XmlNamespace.Configuration + "VisualizationConstraints");

            deviceStack.Add(new XElement(XmlNamespace.Configuration + "DataPointsPerDevice", deviceConstraints.DeviceStack.DataPointsPerDevice));

            logicConstraints.Add(new XElement(XmlNamespace.Configuration + "Ram", deviceConstraints.Logic.Ram));
            logicConstraints.Add(new XElement(XmlNamespace.Configuration + "Flash", deviceConstraints.Logic.Flash));

            scenesConstraints.Add(new XElement(XmlNamespace.Configuration + "ScenesPerSceneSet", deviceConstraints.Scenes.ScenesPerSceneSet));
            scenesConstraints.Add(new XElement(XmlNamespace.Configuration + "SceneSetDataPointsPerSceneSet", deviceConstraints.Scenes.SceneSetDatapointsPerSceneSet));
            scenesConstraints.Add(new XElement(XmlNamespace.Configuration + "TriggerDataPointsPerSceneSet", deviceConstraints.Scenes.TriggerDataPointsPerSceneSet));

            timerConstraints.Add(new XElement(XmlNamespace.Configuration + "OutputDataPointsPerTimer", deviceConstraints.Timer.OutputDataPointsPerTimer));
            timerConstraints.Add(new XElement(XmlNamespace.Configuration + "SwitchTimesPerTimer", deviceConstraints.Timer.SwitchTimesPerTimer));

            visualizationConstraints.Add(new XElement(XmlNamespace.Configuration + "FunctionsPerProject", deviceConstraints.Visualization.FunctionsPerProject));

            node.Add(alarmConstraints, deviceStack, logicConstraints, scenesConstraints, timerConstraints, visualizationConstraints);
        }

        /// <summary>
        /// Writes one VersionInformation element per known component in a fixed order; components
        /// that are null are skipped. Obvobex_alarmcomponents is not written.
        /// </summary>
        public void SerializeVersionInformations(XElement node, IDeviceVersionInformations deviceVersionInformations)
        {
            // Clearing first replaces any previous entries. The write order puts
            // Obvobex_devicedefinition before Obvobex_definitions, which is harmless because
            // reading matches by name. Since alarm components are not written, a
            // serialize-then-parse round trip returns Obvobex_alarmcomponents as GetEntry's 1.0
            // placeholder.
            node.RemoveAll();

            this.AddVersionInformations(node, deviceVersionInformations.LogicEngine);
            this.AddVersionInformations(node, deviceVersionInformations.Logicnodeapi);
            this.AddVersionInformations(node, deviceVersionInformations.Gds);
            this.AddVersionInformations(node, deviceVersionInformations.Gdsapi);
            this.AddVersionInformations(node, deviceVersionInformations.Configurationservice);
            this.AddVersionInformations(node, deviceVersionInformations.Firmwareupdate_xmlrpc);
            this.AddVersionInformations(node, deviceVersionInformations.Deviceplugindescription);
            this.AddVersionInformations(node, deviceVersionInformations.Obvobex_device);
            this.AddVersionInformations(node, deviceVersionInformations.Obvobex_devicedefinition);
            this.AddVersionInformations(node, deviceVersionInformations.Obvobex_definitions);
            this.AddVersionInformations(node, deviceVersionInformations.Obvobex_applications);
            this.AddVersionInformations(node, deviceVersionInformations.Obvobex_components);
            this.AddVersionInformations(node, deviceVersionInformations.Obvobex_functions);
        }

        /// <summary>
        /// Joins the names with single spaces and cuts off the trailing space: [A, B] becomes "A
        /// B", and an empty sequence becomes "". SetValue replaces the node's existing content.
        /// </summary>
        public void SerializeApplicationTypes(XElement node, IEnumerable<ApplicationType> applicationTypes)
        {
            StringBuilder applicationString = new StringBuilder();
            applicationTypes.ForEach(at => applicationString.Append(at.ToString()).Append(" "));
            node.SetValue(applicationString.ToString(0, applicationString.Length > 0 ? applicationString.Length - 1 : 0));
        }

        /// <summary>
        /// The template string is parsed anew on every call, so each caller gets its own document
        /// to modify.
        /// </summary>
        public override XElement GetXmlTemplate()
        {
            return XElement.Parse(SpecializedXmlTemplates.SubDeviceTemplate);
        }

        /// <summary>
        /// A service object that is not an ISubDeviceModel, including null, throws
        /// ArgumentNullException.
        /// </summary>
        protected override void InternalParse(IXmlInterpreter xmlInterpreter, IServiceObject serviceObject)
        {
            var subDevice = serviceObject as ISubDeviceModel;
            if (subDevice == null)
            {
                throw new ArgumentNullException(nameof(serviceObject));
            }

            subDevice.SystemType = xmlInterpreter.GetCustomTypeValue<SystemTypeEnum>("SystemType");
            subDevice.DeviceVersionInformation = this.ParseVersionInformation(xmlInterpreter);
            string applicationTypesString = xmlInterpreter.GetCustomTypeValue<string>("ApplicationTypes");
            if (!string.IsNullOrWhiteSpace(applicationTypesString))
            {
                string[] stringSeparators = { " " };
                // Multiple or surrounding spaces are ignored, so "  A   B " yields the tokens "A"
                // and "B".
                string[] splitted = applicationTypesString.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                // Each token must equal an ApplicationType name exactly, including case; an
                // unknown token maps to default(ApplicationType) because FirstOrDefault works on
                // an enum value type. The Select is deferred, so this matching runs again each
                // time ApplicationTypes is enumerated.
                subDevice.ApplicationTypes = splitted.Select(ts => Enum.GetValues(typeof(ApplicationType)).Cast<ApplicationType>().FirstOrDefault(at => at.ToString().Equals(ts)));
            }
            else
            {
                // An empty or whitespace value gives an empty array rather than null, so Serialize
                // still writes the ApplicationTypes node.
                subDevice.ApplicationTypes = new ApplicationType[0];
            }

            subDevice.DeviceConstraints = this.ParseConstraints(xmlInterpreter);
            subDevice.IsVisuMaster = xmlInterpreter.GetCustomTypeValue<bool>("IsVisuMaster");
            subDevice.IsFeatureMaster = xmlInterpreter.GetCustomTypeValue<bool>("IsFeatureMaster");
            // Parameter sets and first-level device parameters are filled into the model's
            // existing ParameterSetsModel and Parameters, not into new objects.
            this.parameterModelsParser.Update(subDevice.ParameterSetsModel, subDevice.Parameters, xmlInterpreter.GetNode("ParameterSets"), xmlInterpreter.GetNode("DeviceParameters"));
            // Slot definitions are optional; without the node or without child elements, parsing
            // stops here.
            var sd = xmlInterpreter.GetNode("SlotsDefinitionsComposite");
            if (sd == null || !sd.HasElements)
            {
                return;
            }

            // Only the first child node is used, and only if it is an element; a leading comment
            // or text node means no slot definitions are read.
            var xElement = sd.FirstNode as XElement;
            if (xElement != null)
            {
                this.slotDefinitionsModelParser.Update(subDevice, xElement);
            }
        }

        /// <summary>
        /// Creates one entry per VersionInformation child and hands the list to the name-matching
        /// DeviceVersionInformations constructor. A missing attribute leaves that value null, and
        /// an entry with a null name later throws inside GetEntry's Name.Equals.
        /// </summary>
        private IDeviceVersionInformations ParseVersionInformation(IXmlInterpreter xmlInterpreter)
        {
            XElement parentNode = xmlInterpreter.GetNode("VersionInformations");
            var versionLists = new List<IDeviceVersionInformation>();
            foreach (var xElement in parentNode.Elements(XmlNamespace.Configuration + "VersionInformation"))
            {
                Version version = xElement.Attribute(VersionInformationKeyVersion)?.Value.ToVersion();
                var deviceVersionInformation = new DeviceVersionInformation(
                    xElement.Attribute(VersionInformationKeyName)?.Value,
                    xElement.Attribute(VersionInformationKeyType)?.Value,
                    version);
                versionLists.Add(deviceVersionInformation);
            }

            return new DeviceVersionInformations(versionLists);
        }

        /// <summary>
        /// Each value is read by the path Constraints → group → element, using the same names
        /// SerializeConstraints writes. Alarm and Sequences have nothing to read.
        /// </summary>
        private IDeviceConstraints ParseConstraints(IXmlInterpreter xmlInterpreter)
        {
            var dataPoints = xmlInterpreter.GetCustomTypeValueWithParent<int>("Constraints", "DeviceStackConstraints", "DataPointsPerDevice");

            var logicRam = xmlInterpreter.GetCustomTypeValueWithParent<double>("Constraints", "LogicConstraints", "Ram");
            var logicFlash = xmlInterpreter.GetCustomTypeValueWithParent<double>("Constraints", "LogicConstraints", "Flash");

            var scenesPerSceneSet = xmlInterpreter.GetCustomTypeValueWithParent<int>("Constraints", "ScenesConstraints", "ScenesPerSceneSet");
            var sceneSetDatapointsPerSceneSet = xmlInterpreter.GetCustomTypeValueWithParent<int>("Constraints", "ScenesConstraints", "SceneSetDataPointsPerSceneSet");
            var triggerDataPointsPerSceneSet = xmlInterpreter.GetCustomTypeValueWithParent<int>("Constraints", "ScenesConstraints", "TriggerDataPointsPerSceneSet");

            var outputDataPointsPerTimer = xmlInterpreter.GetCustomTypeValueWithParent<int>("Constraints", "TimerConstraints", "OutputDataPointsPerTimer");
            var switchTimesPerTimer = xmlInterpreter.GetCustomTypeValueWithParent<int>("Constraints", "TimerConstraints", "SwitchTimesPerTimer");

            var functionsPerProject = xmlInterpreter.GetCustomTypeValueWithParent<int>("Constraints", "VisualizationConstraints", "FunctionsPerProject");

            // logicFlash comes before logicRam to match the DeviceConstraints constructor's
            // parameter order.
            return new DeviceConstraints(dataPoints, logicFlash, logicRam, outputDataPointsPerTimer, switchTimesPerTimer, scenesPerSceneSet, sceneSetDatapointsPerSceneSet, triggerDataPointsPerSceneSet, functionsPerProject);
        }

        /// <summary>
        /// This and the two private overloads below fetch the section node from the interpreter and
        /// hand it to the public XElement overload, which clears and refills it.
        /// </summary>
        private void SerializeConstraints(IXmlInterpreter xmlInterpreter, IDeviceConstraints deviceConstraints)
        {
            var constraints = xmlInterpreter.GetNode("Constraints");
            this.SerializeConstraints(constraints, deviceConstraints);
        }

        private void SerializeVersionInformations(IXmlInterpreter xmlInterpreter, IDeviceVersionInformations deviceVersionInformations)
        {
            var xElement = xmlInterpreter.GetNode("VersionInformations");
            this.SerializeVersionInformations(xElement, deviceVersionInformations);
        }

        private void SerializeApplicationTypes(IXmlInterpreter xmlInterpreter, IEnumerable<ApplicationType> applicationTypes)
        {
            var xElement = xmlInterpreter.GetNode("ApplicationTypes");
            this.SerializeApplicationTypes(xElement, applicationTypes);
        }

        /// <summary>
        /// Null entries are skipped. XAttribute throws on a null value, so a non-null entry needs a
        /// non-null Name and Type. GetEntry's placeholders have an empty Type, so they are written
        /// with type="".
        /// </summary>
        private void AddVersionInformations(XElement versionInformationsElement, IDeviceVersionInformation deviceVersionInformation)
        {
            if (deviceVersionInformation != null)
            {
                var subElement = new XElement(XmlNamespace.Configuration + "VersionInformation",
                    new XAttribute(VersionInformationKeyName, deviceVersionInformation.Name),
                    new XAttribute(VersionInformationKeyVersion, deviceVersionInformation.Version.ToShortString()),
                    new XAttribute(VersionInformationKeyType, deviceVersionInformation.Type)
                );
                versionInformationsElement.Add(subElement);
            }
        }
    }
}
