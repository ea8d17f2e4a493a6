/*
 * Reads the applications section of a V2 device package into a RawApplicationsModel that holds one
 * nullable property per application type. Parse finds the applications element and runs one
 * Evaluate method per type. Each of these takes the first application child whose type attribute
 * matches and sets its property to a new object, or to null if there is none. Types with limits
 * then read them by key from the constraint children of that application's constraints element.
 * Each Evaluate method writes only its own property, so their order in Parse does not affect the
 * result.
 */
using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
using System;
using System.Linq;
using System.Xml.Linq;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    public class RawApplicationsParser_V2 : RawParserBase, IRawApplicationsParser
    {
        #region XmlStruct

        /// <summary>
        /// Attribute names are matched exactly: type selects an application, key names a
        /// constraint, and value holds that constraint's text.
        /// </summary>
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
        /// <summary>
        /// Type strings are compared case-sensitively with the type attribute, so "Alarm" would not
        /// select the alarm application. The Key constants are the constraint keys read for each
        /// type; alarm, dualtec, doorcommunicationsystem and sequences have none.
        /// </summary>
        private struct XmlValue
        {
            public const string ApplicationTypeAlarm = "alarm";
            public const string ApplicationTypeDualTec = "dualtec";
            public const string ApplicationTypeDoorCommunicationSystem = "doorcommunicationsystem";

            public const string ApplicationTypeLogic = "logic";
            public const string KeyLogicRam = "RAM";
            public const string KeyLogicFlash = "Flash";

            public const string ApplicationTypeDeviceStack = "devicestack";
            public const string KeyDeviceStackDatapointsPerDevice = "DataPointsPerDevice";
            public const string KeyDeviceStackUnlicensedMaxDatapointCount = "UnlicensedMaxDatapointCount";

            public const string ApplicationTypeTimer = "timer";
            public const string KeyTimerOutputDataPointsPerTimer = "OutputDataPointsPerTimer";
            public const string KeyTimerSwitchTimesPerTimer = "SwitchTimesPerTimer";

            public const string ApplicationTypeScenes = "scenes";
            public const string KeyScenesScenesPerSceneSet = "ScenesPerSceneSet";
            public const string KeyScenesSceneSetDatapointsPerSceneSet = "SceneSetDataPointsPerSceneSet";
            public const string KeyScenesTriggerDataPointsPerSceneSet = "TriggerDataPointsPerSceneSet";

            public const string ApplicationTypeSequences = "sequences";

            public const string ApplicationTypeVisualization = "visu";
            public const string KeyVisualizationFunctionsPerProject = "FunctionsPerProject";
            public const string KeyVisualizationUnlicensedMaxFunctionCount = "UnlicensedMaxFunctionCount";
        }

        #endregion

        #region Implementation of IRawApplicationsParser

        public bool CanParse(XDocument document)
        {
            // Requires an applications child directly under the root holding at least one
            // application child; the null-conditional with "== true" keeps the result false when
            // any step is missing.
            return document.Root != null && document.Root.Element(XmlElement.Applications) != null && document.Root.Element(XmlElement.Applications)?.Elements(XmlElement.Application).Any() == true;
        }

        public RawApplicationsModel Parse(XDocument document)
        {
            var applicationsModel = new RawApplicationsModel();

            // Every Evaluate method calls Elements on this result, so it must not be null; callers
            // are expected to have checked CanParse first.
            var applications = ReceiveSubElement(document, XmlElement.Applications);

            // Evaluate alarm
            EvaluateAlarmApplication(applications, applicationsModel);

            // Evaluate door communication system
            EvaluateDoorCommunicationSystemApplication(applications, applicationsModel);

            // Evaluate devicestack
            EvaluateDeviceStackApplication(applications, applicationsModel);

            // Evaluate logic
            EvaluateLogicApplication(applications, applicationsModel);

            // Evaluate scene
            EvaluateScenesApplication(applications, applicationsModel);

            // Evaluate sequence
            EvaluateSequencesApplication(applications, applicationsModel);

            // Evaluate timer
            EvaluateTimerApplication(applications, applicationsModel);

            // Evaluate visualisation
            EvaluateVisualizationApplication(applications, applicationsModel);

            // Evaluate dualtec
            EvaluateDualTecApplication(applications, applicationsModel);

            // An absent type leaves its property null, while a present type without a constraints
            // element yields an object whose limit properties are never assigned here.
            return applicationsModel;
        }

        #endregion

        #region Evaluation Methods

        private static void EvaluateAlarmApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var alarm = GetApplicationElement(applications, XmlValue.ApplicationTypeAlarm);

            // Records presence only: the alarm application has no constraints to read, so the new
            // object carries no data from the XML.
            applicationsModel.Alarm = alarm != null ? new RawApplicationsModel.AlarmApplication() : null;
        }

        private static void EvaluateDualTecApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var dualtec = GetApplicationElement(applications, XmlValue.ApplicationTypeDualTec);

            // DualTec is likewise recorded by presence only.
            applicationsModel.DualTec = dualtec != null ? new RawApplicationsModel.DualTecApplication() : null;
        }

        private static void EvaluateDoorCommunicationSystemApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var doorComSystem = GetApplicationElement(applications, XmlValue.ApplicationTypeDoorCommunicationSystem);

            applicationsModel.DoorCommunicationSystem =
                doorComSystem != null ? new RawApplicationsModel.DoorCommunicationSystemApplication() : null;
        }


        private static void EvaluateDeviceStackApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var devicestack = GetApplicationElement(applications, XmlValue.ApplicationTypeDeviceStack);

            applicationsModel.DeviceStack = devicestack != null ? new RawApplicationsModel.DeviceStackApplication() : null;

            if (applicationsModel.DeviceStack != null)
            {
                // The constraints element is optional; without it the limit properties keep the
                // model's defaults.
                var deviceStackConstraints = GetConstraintsElement(devicestack);

                if (deviceStackConstraints != null)
                {
                    // Each limit is looked up on its own, so a missing key nulls only that limit.
                    applicationsModel.DeviceStack.DataPointsPerDevice = GetIntegerConstraint(deviceStackConstraints,
                                                                                            XmlValue.KeyDeviceStackDatapointsPerDevice);

                    applicationsModel.DeviceStack.UnlicensedMaxDatapointCount = GetIntegerConstraint(deviceStackConstraints,
                                                                                                     XmlValue.KeyDeviceStackUnlicensedMaxDatapointCount);
                }
            }
        }

        private static void EvaluateLogicApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var logic = GetApplicationElement(applications, XmlValue.ApplicationTypeLogic);

            applicationsModel.Logic = logic != null ? new RawApplicationsModel.LogicApplication() : null;

            if (applicationsModel.Logic != null)
            {
                var logicConstraints = GetConstraintsElement(logic);

                if (logicConstraints != null)
                {
                    // RAM and Flash are read as doubles rather than integers, and their keys are
                    // matched exactly, with "RAM" upper-case and "Flash" mixed-case.
                    applicationsModel.Logic.Ram =
                        GetDoubleConstraint(logicConstraints, XmlValue.KeyLogicRam);
                    applicationsModel.Logic.Flash =
                        GetDoubleConstraint(logicConstraints, XmlValue.KeyLogicFlash);
                }
            }
        }

        private static void EvaluateTimerApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var timer = GetApplicationElement(applications, XmlValue.ApplicationTypeTimer);

            applicationsModel.Timer = timer != null ? new RawApplicationsModel.TimerApplication() : null;

            if (applicationsModel.Timer != null)
            {
                var timerConstraints = GetConstraintsElement(timer);

                if (timerConstraints != null)
                {
                    // Example: a timer whose constraints hold only a SwitchTimesPerTimer entry
                    // gets null for OutputDataPointsPerTimer and takes SwitchTimesPerTimer from
                    // that entry's value attribute.
                    applicationsModel.Timer.OutputDataPointsPerTimer =
                        GetIntegerConstraint(timerConstraints, XmlValue.KeyTimerOutputDataPointsPerTimer);
                    applicationsModel.Timer.SwitchTimesPerTimer =
                        GetIntegerConstraint(timerConstraints, XmlValue.KeyTimerSwitchTimesPerTimer);
                }
            }
        }

        private static void EvaluateScenesApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var scenes = GetApplicationElement(applications, XmlValue.ApplicationTypeScenes);

            applicationsModel.Scenes = scenes != null ? new RawApplicationsModel.ScenesApplication() : null;

            if (applicationsModel.Scenes != null)
            {
                var scenesConstraints = GetConstraintsElement(scenes);

                if (scenesConstraints != null)
                {
                    // Three independent scene limits; SceneSetDatapointsPerSceneSet is read with
                    // the key text "SceneSetDataPointsPerSceneSet", capital P included, compared
                    // exactly.
                    applicationsModel.Scenes.ScenesPerSceneSet =
                        GetIntegerConstraint(scenesConstraints, XmlValue.KeyScenesScenesPerSceneSet);
                    applicationsModel.Scenes.SceneSetDatapointsPerSceneSet =
                        GetIntegerConstraint(scenesConstraints, XmlValue.KeyScenesSceneSetDatapointsPerSceneSet);
                    applicationsModel.Scenes.TriggerDataPointsPerSceneSet =
                        GetIntegerConstraint(scenesConstraints, XmlValue.KeyScenesTriggerDataPointsPerSceneSet);
                }
            }
        }

        private static void EvaluateSequencesApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var sequences = GetApplicationElement(applications, XmlValue.ApplicationTypeSequences);

            // Like alarm, sequences is recorded by presence only.
            applicationsModel.Sequences = sequences != null ? new RawApplicationsModel.SequencesApplication() : null;
        }

        private static void EvaluateVisualizationApplication(XElement applications, RawApplicationsModel applicationsModel)
        {
            var visualisation = GetApplicationElement(applications, XmlValue.ApplicationTypeVisualization);

            applicationsModel.Visualization = visualisation != null ? new RawApplicationsModel.VisualizationApplication() : null;

            if (applicationsModel.Visualization != null)
            {
                var visualizationConstraints = GetConstraintsElement(visualisation);

                if (visualizationConstraints != null)
                {
                    applicationsModel.Visualization.FunctionsPerProject =
                        GetIntegerConstraint(visualizationConstraints, XmlValue.KeyVisualizationFunctionsPerProject);
                    applicationsModel.Visualization.UnlicensedMaxFunctionCount =
                        GetIntegerConstraint(visualizationConstraints, XmlValue.KeyVisualizationUnlicensedMaxFunctionCount);
                }
            }
        }

        #endregion

        #region Additional XElement Accessing Helper

        /// <summary>
        /// Receive the application element
        /// </summary>
        private static XElement GetApplicationElement(XElement applications, string type)
        {
            // Takes the first application with a matching type, so repeats of a type after its
            // first occurrence are ignored, and no match gives null. Each application checked
            // before the match must have a type attribute, because reading .Value on a missing
            // attribute throws NullReferenceException.
            return applications.Elements(XmlElement.Application)
                               .FirstOrDefault(el => el.Attribute(XmlAttribute.Type).Value.Equals(type, StringComparison.InvariantCulture));
        }

        /// <summary>
        /// Receive the constraints element
        /// </summary>
        private static XElement GetConstraintsElement(XElement application)
        {
            // Only a direct constraints child is used; the result is null when it is absent, and
            // every caller checks for that before reading limits.
            return application.Element(XmlElement.Contraints);
        }

        /// <summary>
        /// Receive the constraint element with the specific key.
        /// </summary>
        private static XElement GetConstraintElement(XElement constraints, string key)
        {
            // Works like the application lookup: the first constraint with an exactly matching key
            // wins, and each constraint scanned before it must carry a key attribute.
            return constraints.Elements(XmlElement.Contraint)
                              .FirstOrDefault(el => el.Attribute(XmlAttribute.Key).Value.Equals(key, StringComparison.InvariantCulture));
        }

        /// <summary>
        /// Receive the constraint element with the specific key and convert the string value to a number
        /// </summary>
        private static int? GetIntegerConstraint(XElement constraints, string key)
        {
            var xElement = GetConstraintElement(constraints, key);

            // A missing constraint gives null without calling the base helper; when the constraint
            // is present, ReceiveIntegerAttribute converts its value attribute.
            return xElement != null ? ReceiveIntegerAttribute(xElement, XmlAttribute.Value) : (int?)null;
        }

        /// <summary>
        /// Receive the constraint element with the specific key and convert the string value to a number
        /// </summary>
        private static uint? GetUIntegerConstraint(XElement constraints, string key)
        {
            var xElement = GetConstraintElement(constraints, key);

            return xElement != null ? ReceiveUIntegerAttribute(xElement, XmlAttribute.Value) : (uint?)null;
        }

        /// <summary>
        /// Receive the constraint element with the specific key and convert the string value to a double number
        /// </summary>
        private static double? GetDoubleConstraint(XElement constraints, string key)
        {
            var xElement = GetConstraintElement(constraints, key);

            // Follows the same pattern as the integer helper but converts through
            // ReceiveDoubleAttribute; only the logic RAM and Flash limits use it.
            return xElement != null ? ReceiveDoubleAttribute(xElement, XmlAttribute.Value) : (double?)null;
        }

        #endregion
    }
}
