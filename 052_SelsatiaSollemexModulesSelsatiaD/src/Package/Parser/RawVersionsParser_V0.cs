/*
 * Reads a version manifest into a RawVersionsModel. CanParse accepts any document that has a
 * version-elements element at any depth. Parse then reads only the version-element children
 * directly under the document root, matching names without a namespace. Each child becomes an
 * EntryModel built from its name, version and type attributes, and InternalParse stores that entry
 * in the model property matching its name. Names the switch does not list, and entries with an
 * empty name, are dropped; properties with no matching entry keep the value a new model starts
 * with.
 */
namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Parser
{
    using System.Linq;
    using System.Xml.Linq;

    using Selsatia.Sollemex.Core.Contracts.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Interfaces.Package;
    using Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels;
    using Selsatia.Sollemex.Universal.Extensions;

    public partial class RawVersionsParser_V0 : RawParserBase, IRawVersionsParser
    {
        #region Methods

        public bool CanParse(XDocument document)
        {
            return document.Descendants(XmlTags.VersionComponents).Any();
        }

        public RawVersionsModel Parse(XDocument document)
        {
            // XNamespace.None means element names are matched with no namespace, so elements that
            // carry a default namespace yield no entries.
            return this.InternalParse(XNamespace.None, document.Root);
        }

        #endregion
    }

    public partial class RawVersionsParser_V0
    {
        /// <summary>
        /// Attribute names read from every version-element: name picks the model property, version
        /// feeds System.Version and type feeds GetEntryType.
        /// </summary>
        protected struct VersionElementAttributes
        {
            #region Constants

            internal const string Name = "name";

            internal const string Version = "version";

            internal const string Type = "type";

            #endregion
        }

        /// <summary>
        /// Values are compared with the name attribute by exact, case-sensitive match, so
        /// LogicEngine would not match logicengine.
        /// </summary>
        protected struct VersionElementNames
        {
            #region Constants

            internal const string LogicEngine = "logicengine";

            internal const string LogicNodeApi = "logicnodeapi";

            internal const string Gds = "gds";

            internal const string GdsApi = "gdsapi";

            internal const string ConfigurationService = "configurationservice";

            internal const string FirmwareUpdate = "firmwareupdate.xmlrpc";

            internal const string DevicePluginDescription = "deviceplugindescription";

            internal const string Definitions = "obvobex.definitions";

            internal const string DeviceDefinition = "obvobex.devicedefinition";

            internal const string Applications = "obvobex.applications";

            internal const string Device = "obvobex.device";

            internal const string AlarmComponents = "obvobex.alarmcomponents";

            internal const string Functions = "obvobex.functions";

            internal const string Components = "obvobex.components";

            #endregion
        }

        /// <summary>
        /// CanParse looks for the plural tag, while entries are read from the singular tag under
        /// the root.
        /// </summary>
        protected struct XmlTags
        {
            #region Constants

            internal const string VersionComponents = "version-elements";

            internal const string VersionComponent = "version-element";

            #endregion
        }

        #region Methods

        /// <summary>
        /// Missing attributes fall back to an empty name, version 1.0 and an empty type. The
        /// version text goes to the Version constructor, which throws on text it cannot parse, such
        /// as "1" or an empty value, so one bad entry stops the whole Parse call.
        /// </summary>
        private static global::Selsatia.Sollemex.Modules.SelsatiaDevice.Package.Models.RawModels.RawVersionsModel.EntryModel
            ParseVersionElement(XNamespace ns, XElement versionElement)
        {
            var name = ParseXmlAttribute(versionElement, VersionElementAttributes.Name, string.Empty);
            var version = ParseXmlAttribute(versionElement, VersionElementAttributes.Version, "1.0");
            var type = ParseXmlAttribute(versionElement, VersionElementAttributes.Type, string.Empty);

            return new RawVersionsModel.EntryModel
            {
                Name = name,
                Type = GetEntryType(type),
                Version = new System.Version(version)
            };
        }

        private static string ParseXmlAttribute(XElement tag, string attribute, string defaultValue = null)
        {
            // Returns the default both when the element is null and when the attribute is absent;
            // an attribute that is present but empty returns an empty string, not the default.
            return tag != null ? ReceiveStringAttribute(tag, attribute) ?? defaultValue : defaultValue;
        }

        private static PackageVersionTypeEnum GetEntryType(string type)
        {
            // Matches the enum member names exactly and case-sensitively: "Firmware" gives
            // Firmware, while "firmware" or an empty type gives NotSet.
            return type.Equals(PackageVersionTypeEnum.Addin.ToString())
                       ? PackageVersionTypeEnum.Addin
                       : type.Equals(PackageVersionTypeEnum.Firmware.ToString())
                           ? PackageVersionTypeEnum.Firmware
                           : PackageVersionTypeEnum.NotSet;
        }

        private RawVersionsModel InternalParse(XNamespace ns, XElement root)
        {
            var versionsRawModel = new RawVersionsModel();

            // A document with no root yields an empty model. The children are copied to a list
            // before mapping, and each mapped entry is then handed to the callback below.
            root?.Elements(ns + XmlTags.VersionComponent)
                .ToList()
                .Select(ve => ParseVersionElement(ns, ve))
                .Foreach(
                    entryModel =>
                    {
                        // An entry with no name has no matching slot and is skipped.
                        if (!string.IsNullOrEmpty(entryModel.Name))
                        {
                            string entryName = entryModel.Name;

                            // When two elements share a name, the entry handled last overwrites
                            // the earlier one in the model.
                            switch (entryName)
                            {
                                case VersionElementNames.LogicEngine:
                                    versionsRawModel.LogicEngine = entryModel;
                                    break;

                                case VersionElementNames.LogicNodeApi:
                                    versionsRawModel.LogicNodeApi = entryModel;
                                    break;

                                case VersionElementNames.Gds:
                                    versionsRawModel.Gds = entryModel;
                                    break;

                                case VersionElementNames.GdsApi:
                                    versionsRawModel.GdsApi = entryModel;
                                    break;

                                case VersionElementNames.ConfigurationService:
                                    versionsRawModel.ConfigurationService = entryModel;
                                    break;

                                case VersionElementNames.FirmwareUpdate:
                                    versionsRawModel.FirmwareUpdateXmlRpc = entryModel;
                                    break;

                                case VersionElementNames.DevicePluginDescription:
                                    versionsRawModel.DevicePluginDescription = entryModel;
                                    break;

                                case VersionElementNames.Device:
                                    versionsRawModel.ObvobexDevice = entryModel;
                                    break;

                                case VersionElementNames.Definitions:
                                    versionsRawModel.ObvobexDefinitions = entryModel;
                                    break;

                                case VersionElementNames.DeviceDefinition:
                                    versionsRawModel.ObvobexDeviceDefinition = entryModel;
                                    break;

                                case VersionElementNames.Applications:
                                    versionsRawModel.ObvobexApplications = entryModel;
                                    break;

                                case VersionElementNames.AlarmComponents:
                                    versionsRawModel.ObvobexAlarmComponents = entryModel;
                                    break;

                                case VersionElementNames.Functions:
                                    versionsRawModel.ObvobexFunctions = entryModel;
                                    break;

                                case VersionElementNames.Components:
                                    versionsRawModel.ObvobexComponents = entryModel;
                                    break;
                            }
                        }
                    });

            return versionsRawModel;
        }

        #endregion
    }
}
