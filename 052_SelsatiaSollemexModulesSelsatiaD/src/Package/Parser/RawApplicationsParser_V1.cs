/*
 * Builds a RawApplicationsModel from the application elements under the document's applications
 * element. It looks up the devicestack and logic applications by their type attribute and reads
 * their key/value constraint entries. The device stack constraints also create the Scenes and
 * Timer parts of the model, so one devicestack entry can fill three model sections. A missing
 * application sets its section to null, and a missing constraints element leaves the section
 * created but unfilled.
 */
using System;
using System.Linq;
using System.Xml.Linq;

using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawApplicationsParser_V1 : RawParserBase, IRawApplicationsParser
    {
        private struct XmlAttribute
        {
            public const string Type = "type";
            public const string Key = "key";
            public const string Value = "value";
        }

        private struct XmlElement
        {
            public const string Applications = "applications";
            public const string Application = "application";
            public const string Contraints = "constraints";
            public const string Contraint = "constraint";
        }

        private struct XmlValue
        {
            public const string ApplicationTypeLogic = "logic";
            public const string KeyLogicRam = "RAM";
            public const string KeyLogicFlash = "Flash";
            public const string ApplicationTypeDeviceStack = "devicestack";
            public const string KeyDeviceStackScenesPerSceneSet = "ScenesPerSceneSet";
            public const string KeyDeviceStackDatapointsPerScene = "DatapointsPerScene";
            public const string KeyDeviceStackDatapointsPerTimer = "DatapointsPerTimer";
            public const string KeyDeviceStackDatapointsPerDevice = "DatapointsPerDevice";
        }

        public bool CanParse(XDocument document)
        {
            // Requires at least one application element under the root's applications child. An
            // empty applications element is rejected.
            return document.Root?.Element(XmlElement.Applications) != null && document.Root.Element(XmlElement.Applications).Elements(XmlElement.Application).Any();
        }

        public RawApplicationsModel Parse(XDocument document)
        {
            var applicationsModel = new RawApplicationsModel();
            var applications = RawParserBase.ReceiveSubElement(document, XmlElement.Applications);

            // This call sets DeviceStack, and also Scenes and Timer when their constraints are
            // present. The logic call that follows touches only Logic, so the two calls do not
            // overwrite each other.
            EvaluateDeviceStackApplication(applications, applicationsModel);
            EvaluateLogicApplication(applications, applicationsModel);

            return applicationsModel;
        }

        private static void EvaluateDeviceStackApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var deviceStackApplication = GetApplicationElement(applications, XmlValue.ApplicationTypeDeviceStack);
            // DeviceStack is reset to null when no devicestack application exists, so a reused
            // model never keeps a stale section.
            applicationsModel.DeviceStack = deviceStackApplication != null ? new RawApplicationsModel.DeviceStackApplication() : null;

            if (applicationsModel.DeviceStack == null) return;

            var deviceStackApplicationConstraints = GetConstraintsElement(deviceStackApplication);

            if (deviceStackApplicationConstraints == null) return;

            applicationsModel.DeviceStack.DataPointsPerDevice = GetIntegerConstraint(deviceStackApplicationConstraints, XmlValue.KeyDeviceStackDatapointsPerDevice);

            var scenesPerScenSet = GetIntegerConstraint(deviceStackApplicationConstraints, XmlValue.KeyDeviceStackScenesPerSceneSet);
            var datapointsPerScene = GetIntegerConstraint(deviceStackApplicationConstraints, XmlValue.KeyDeviceStackDatapointsPerScene);
            // Scenes is created when either constraint exists. If only ScenesPerSceneSet is given,
            // SceneSetDatapointsPerSceneSet stays null.
            if (scenesPerScenSet.HasValue || datapointsPerScene.HasValue)
            {
                // A null or zero DatapointsPerScene gives 0 trigger datapoints, because a lifted
                // comparison with null is false. A value of 5 gives 1.
                applicationsModel.Scenes = new RawApplicationsModel.ScenesApplication { ScenesPerSceneSet = scenesPerScenSet, SceneSetDatapointsPerSceneSet = datapointsPerScene, TriggerDataPointsPerSceneSet = datapointsPerScene > 0 ? 1 : 0 };
            }

            var datapointsPerTimer = GetIntegerConstraint(deviceStackApplicationConstraints, XmlValue.KeyDeviceStackDatapointsPerTimer);
            if (datapointsPerTimer.HasValue)
            {
                // Only the output datapoint count comes from the document. Switch times per timer
                // are always set to 0 here.
                applicationsModel.Timer = new RawApplicationsModel.TimerApplication { OutputDataPointsPerTimer = datapointsPerTimer, SwitchTimesPerTimer = 0 };
            }
        }

        private static void EvaluateLogicApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var logicApplication = GetApplicationElement(applications, XmlValue.ApplicationTypeLogic);
            applicationsModel.Logic = logicApplication != null ? new RawApplicationsModel.LogicApplication() : null;

            if (applicationsModel.Logic == null) return;

            var logicApplicationConstraints = GetConstraintsElement(logicApplication);

            if (logicApplicationConstraints == null) return;

            // RAM and Flash are each null when their constraint element is absent.
            applicationsModel.Logic.Ram = GetDoubleConstraint(logicApplicationConstraints, XmlValue.KeyLogicRam);

            applicationsModel.Logic.Flash = GetDoubleConstraint(logicApplicationConstraints, XmlValue.KeyLogicFlash);
        }

        /// <summary>
        /// Returns the first application whose type matches exactly and is case-sensitive. Later
        /// duplicates are ignored.
        /// </summary>
        private static XElement GetApplicationElement(XElement applications, string type) => applications.Elements(XmlElement.Application).FirstOrDefault(el => el.Attribute(XmlAttribute.Type).Value.Equals(type, StringComparison.InvariantCulture));

        private static XElement GetConstraintsElement(XElement application) => application.Element(XmlElement.Contraints);

        /// <summary>
        /// As with applications, the first constraint with a matching key wins.
        /// </summary>
        private static XElement GetConstraintElement(XElement constraints, string key) => constraints.Elements(XmlElement.Contraint).FirstOrDefault(el => el.Attribute(XmlAttribute.Key).Value.Equals(key, StringComparison.InvariantCulture));

        /// <summary>
        /// Returns null when the key is absent, which lets callers use HasValue to decide whether
        /// to build a section.
        /// </summary>
        private static int? GetIntegerConstraint(XElement constraints, string key)
        {
            var constraint = GetConstraintElement(constraints, key);
            if (constraint == null) return null;

            return ReceiveIntegerAttribute(constraint, XmlAttribute.Value);
        }

        private static double? GetDoubleConstraint(XElement constraints, string key)
        {
            var constraint = GetConstraintElement(constraints, key);
            if (constraint == null) return null;

            return ReceiveDoubleAttribute(constraint, XmlAttribute.Value);
        }
    }
}
