/*
 * Reads a format 1.0 project template from an XLinq element tree into the Configuration model.
 * CanParse checks the fileFormatVersion child, and Parse then walks the tree from the top down.
 * The root's direct children give metadata and settings, and the locations, users and datapoints
 * sections are built by lazy iterators that ToArray drains at once. Locations recurse into their
 * own locations, devices and functions children, and functions into their datapoints and
 * parameters. All lookups use the same small helpers, which match direct children by exact name
 * and turn a missing or unparsable value into null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;
using static Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models.Configuration;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Parser
{
    public class ConfigurationParserV1 : IConfigurationParser
    {
        /// <summary>
        /// This accepts only when the version parses and its major and minor parts are 1 and 0.
        /// Build and revision are ignored, so "1.0.3" passes, while "1.1", "2.0" or a missing
        /// element fail. A null element also gives false, since the string helper returns null for
        /// a null parent.
        /// </summary>
        public bool CanParse(XElement configuration)
        {
            var version = ParseVersionInformationFromChildNode(configuration, XmlConstant.FileFormatVersion);

            return version is { Major: 1, Minor: 0 };
        }

        /// <summary>
        /// Returns null for a null element and does not check the format version itself; CanParse
        /// is where that test is made. The ToArray calls make every iterator run here, so the whole
        /// tree has been read before Parse returns.
        /// </summary>
        public IConfiguration Parse(XElement configuration)
        {
            if(configuration != null)
            {
                return new Configuration
                {
                    FileFormatVersion = ParseVersionInformationFromChildNode(configuration, XmlConstant.FileFormatVersion),
                    ProjectName           = ParseStringInformationFromChildNode(configuration, XmlConstant.ProjectName),
                    ExportToolName        = ParseStringInformationFromChildNode(configuration, XmlConstant.ExportToolName),
                    ExportToolVersion     = ParseStringInformationFromChildNode(configuration, XmlConstant.ExportToolVersion),
                    ExportToolManufacturer = ParseStringInformationFromChildNode(configuration, XmlConstant.ExportToolManufacturer),
                    ObvobexMinVersion         = ParseVersionInformationFromChildNode(configuration, XmlConstant.ObvobexMinVersion),

                    Settings              = ParseProjectSettings(configuration),
                    Locations             = ParseLocations(configuration).ToArray(),
                    Users                 = ParseUsers(configuration).ToArray(),
                    Datapoints            = ParseDatapoints(configuration).ToArray()
                };
            }

            return null;
        }

        private IProjectSettings ParseProjectSettings(XElement configuration)
        {
            // Only the first projectSettings child is used; any later ones are ignored.
            var projectSettings = GetFirstMatchingChildNode(configuration, XmlConstant.ProjectSettings);

            if (projectSettings != null)
            {
                return new Configuration.ProjectSettings
                {
                    VisualizationSettings           = ParseBoolValueFromChildNode(projectSettings, XmlConstant.VisualizationSettings),
                    ScenesSettings                  = ParseBoolValueFromChildNode(projectSettings, XmlConstant.ScenesSettings),
                    TimerSettings                   = ParseBoolValueFromChildNode(projectSettings, XmlConstant.TimerSettings),
                    LogicEditorSettings             = ParseBoolValueFromChildNode(projectSettings, XmlConstant.LogicEditorSettings),
                    DoorCommunicationSettings       = ParseBoolValueFromChildNode(projectSettings, XmlConstant.DoorCommunicationSettings),
                    AlarmSystemSettings             = ParseBoolValueFromChildNode(projectSettings, XmlConstant.AlarmSystemSettings),
                    SecureDeviceAccessSettings      = ParseBoolValueFromChildNode(projectSettings, XmlConstant.SecureDeviceAccessSettings),
                };
            }

            // A missing settings section yields a null Settings instead of an object whose flags
            // are all null.
            return null;
        }

        /// <summary>
        /// This is recursive: it is called with the root for top-level locations and with each
        /// location for its sublocations, so the nesting depth follows the XML. With no locations
        /// child the iterator yields nothing, which becomes an empty array.
        /// </summary>
        private IEnumerable<ILocation> ParseLocations(XElement configuration)
        {
            var locations = GetFirstMatchingChildNode(configuration, XmlConstant.Locations);

            if (locations != null)
            {
                // Only the first locations child is read, but every location element inside it is
                // taken, in document order.
                foreach (var matchingLocation in GetAllMatchingChildNodes(locations, XmlConstant.Location))
                {
                    // The child collections are built with ToArray inside the initializer, so each
                    // yielded location already holds its complete subtree.
                    yield return new Location
                    {
                        Id        = ParseIntegerValueFromChildNode(matchingLocation, XmlConstant.Id),
                        Name      = ParseStringInformationFromChildNode(matchingLocation, XmlConstant.Name),
                        Type      = ParseStringInformationFromChildNode(matchingLocation, XmlConstant.Type),
                        IconId    = ParseIntegerValueFromChildNode(matchingLocation, XmlConstant.IconId),
                        Locations = ParseLocations(matchingLocation).ToArray(),
                        Devices   = ParseDevices(matchingLocation).ToArray(),
                        Functions = ParseFunctions(matchingLocation).ToArray(),
                    };  
                }
            }
        }

        /// <summary>
        /// Devices come from the first devices child of a location. A device's Version stays null
        /// unless the text is a valid version string such as "2.1".
        /// </summary>
        private IEnumerable<IDevice> ParseDevices(XElement location)
        {
            var devices = GetFirstMatchingChildNode(location, XmlConstant.Devices);

            if (devices != null)
            {
                foreach (var matchingDevice in GetAllMatchingChildNodes(devices, XmlConstant.Device))
                {
                    yield return new Device
                    {
                        Id      = ParseIntegerValueFromChildNode(matchingDevice, XmlConstant.Id),
                        Name    = ParseStringInformationFromChildNode(matchingDevice, XmlConstant.Name),
                        Type    = ParseStringInformationFromChildNode(matchingDevice, XmlConstant.Type),
                        Version = ParseVersionInformationFromChildNode(matchingDevice, XmlConstant.Version),
                    };
                }
            }

        }

        private IEnumerable<IFunction> ParseFunctions(XElement location)
        {
            var functions = GetFirstMatchingChildNode(location, XmlConstant.Functions);

            if (functions != null)
            {
                // Each function also reads its own datapoints and parameters children, again only
                // the first of each.
                foreach (var matchingFunction in GetAllMatchingChildNodes(functions, XmlConstant.Function))
                {
                    yield return new Function
                    {
                        Id          = ParseIntegerValueFromChildNode(matchingFunction, XmlConstant.Id),
                        DeviceId    = ParseIntegerValueFromChildNode(matchingFunction, XmlConstant.DeviceId),
                        Name        = ParseStringInformationFromChildNode(matchingFunction, XmlConstant.Name),
                        Type        = ParseStringInformationFromChildNode(matchingFunction, XmlConstant.Type),
                        ChannelType = ParseStringInformationFromChildNode(matchingFunction, XmlConstant.ChannelType),
                        IconId      = ParseIntegerValueFromChildNode(matchingFunction, XmlConstant.IconId),
                        Trade       = ParseStringInformationFromChildNode(matchingFunction, XmlConstant.Trade),

                        DataPoints  = ParseFunctionDatapoints(matchingFunction).ToArray(),
                        Parameters  = ParseParameters(matchingFunction).ToArray()
                    };
                }
            }
        }

        /// <summary>
        /// This uses the same datapoints and datapoint element names as the top-level section, but
        /// each entry here is only a reference holding an index and a datapointId. Either is null
        /// when it is missing or not an integer.
        /// </summary>
        private IEnumerable<IFunctionDataPoint> ParseFunctionDatapoints(XElement function)
        {
            var datapoints = GetFirstMatchingChildNode(function, XmlConstant.Datapoints);

            if (datapoints != null)
            {
                foreach (var matchingDatapoint in GetAllMatchingChildNodes(datapoints, XmlConstant.Datapoint))
                {
                    yield return new FunctionDatapoint
                    {
                        Index       = ParseIntegerValueFromChildNode(matchingDatapoint, XmlConstant.Index),
                        DataPointId = ParseIntegerValueFromChildNode(matchingDatapoint, XmlConstant.DatapointId)
                    };
                }
            }
        }

        /// <summary>
        /// Key and value are kept as raw strings; an empty element gives an empty string and a
        /// missing one gives null.
        /// </summary>
        private IEnumerable<IParameter> ParseParameters(XElement function)
        {
            var datapoints = GetFirstMatchingChildNode(function, XmlConstant.Parameters);

            if (datapoints != null)
            {
                foreach (var matchingParameter in GetAllMatchingChildNodes(datapoints, XmlConstant.Parameter))
                {
                    yield return new Parameter
                    {
                        Key     = ParseStringInformationFromChildNode(matchingParameter, XmlConstant.Key),
                        Value   = ParseStringInformationFromChildNode(matchingParameter, XmlConstant.Value)
                    };
                }
            }
        }

        /// <summary>
        /// Users are read only from the first users child of the root.
        /// </summary>
        private IEnumerable<IUser> ParseUsers(XElement configuration)
        {
            var users = GetFirstMatchingChildNode(configuration, XmlConstant.Users);

            if (users != null)
            {
                foreach (var matchingUser in GetAllMatchingChildNodes(users, XmlConstant.User))
                {
                    yield return new User
                    {
                        Id    = ParseIntegerValueFromChildNode(matchingUser, XmlConstant.Id),
                        Login = ParseStringInformationFromChildNode(matchingUser, XmlConstant.Login),
                        Name  = ParseStringInformationFromChildNode(matchingUser, XmlConstant.Name),
                        Role  = ParseStringInformationFromChildNode(matchingUser, XmlConstant.Role),
                    };  
                }
            }
        }

        /// <summary>
        /// Reads the full top-level datapoints. The ids are parsed as integers and persistValue as
        /// a boolean, listener addresses are split apart, and every other field stays a raw string.
        /// </summary>
        private IEnumerable<IDatapoint> ParseDatapoints(XElement configuration)
        {
            var datapoints = GetFirstMatchingChildNode(configuration, XmlConstant.Datapoints);

            if(datapoints != null)
            {
                foreach (var matchingDatapoint in GetAllMatchingChildNodes(datapoints, XmlConstant.Datapoint))
                {
                    yield return new Datapoint
                    {
                        Id                     = ParseIntegerValueFromChildNode(matchingDatapoint, XmlConstant.Id),
                        Name                   = ParseStringInformationFromChildNode(matchingDatapoint, XmlConstant.Name),
                        DeviceId               = ParseIntegerValueFromChildNode(matchingDatapoint, XmlConstant.DeviceId),
                        Dpt                    = ParseStringInformationFromChildNode(matchingDatapoint, XmlConstant.Dpt),
                        WriteGroupAddress      = ParseStringInformationFromChildNode(matchingDatapoint, XmlConstant.WriteGroupAddress),
                        ReadGroupAddress       = ParseStringInformationFromChildNode(matchingDatapoint, XmlConstant.ReadGroupAddress),
                        ListenerGroupAddresses = ParseListenerGroupAddresses(matchingDatapoint).ToArray(),
                        DefaultValueInit       = ParseStringInformationFromChildNode(matchingDatapoint, XmlConstant.DefaultValueInit),
                        DefaultValue           = ParseStringInformationFromChildNode(matchingDatapoint, XmlConstant.DefaultValue),
                        PersistValue           = ParseBoolValueFromChildNode(matchingDatapoint, XmlConstant.PersistValue)
                    };
                }
            }

        }

        /// <summary>
        /// Splits the element text on semicolons without trimming. For example, "1/2/3;;4/5/6;"
        /// yields "1/2/3", null, "4/5/6", null, because each empty segment becomes null. A missing
        /// or empty element yields no entries.
        /// </summary>
        private IEnumerable<string> ParseListenerGroupAddresses(XElement datapoint)
        {
            var listenerGroupAddresses = GetFirstMatchingChildNode(datapoint, XmlConstant.ListenerGroupAddresses);

            if(listenerGroupAddresses != null)
            {
                // Without this check, splitting an empty string would produce one empty segment
                // and so a single null entry.
                if(string.IsNullOrEmpty(listenerGroupAddresses.Value)) { yield break; }

                var splitStrings = listenerGroupAddresses.Value.Split(new[] { ';' });

                foreach (var address in splitStrings)
                {
                    yield return address == string.Empty ? null : address;
                }
            }
        }

        /// <summary>
        /// Searches direct children only, comparing XName.ToString() with ordinal, case-sensitive
        /// equality. An element in an XML namespace prints as "{namespace}name" and so never
        /// matches the plain names in XmlConstant. parentElement must not be null.
        /// </summary>
        private XElement GetFirstMatchingChildNode(XElement parentElement, string childNode)
        {
            return parentElement.Elements().FirstOrDefault(element => element.Name.ToString().Equals(childNode));
        }

        /// <summary>
        /// This is a lazy filter: it yields every matching direct child in document order and runs
        /// the search again each time it is enumerated.
        /// </summary>
        private IEnumerable<XElement> GetAllMatchingChildNodes(XElement parentElement, string childNode)
        {
            return parentElement.Elements().Where(element => element.Name.ToString().Equals(childNode));
        }

        /// <summary>
        /// Returns the Value of the first match, which is the joined text of that element and all
        /// its descendants. An empty element gives "", a missing element or a null parent gives
        /// null.
        /// </summary>
        private string ParseStringInformationFromChildNode(XElement parentElement, string childNode)
        {
            if(parentElement is null) { return null; }

            return parentElement.Elements().FirstOrDefault(element => element.Name.ToString().Equals(childNode))?.Value;
        }

        /// <summary>
        /// int.TryParse allows surrounding whitespace and a leading sign, so " 42 " gives 42. Text
        /// such as "12a", "" or a number outside the int range gives null.
        /// </summary>
        private int? ParseIntegerValueFromChildNode(XElement parentElement, string childNode)
        {
            var xmlValue = parentElement?.Elements().FirstOrDefault(element => element.Name.ToString().Equals(childNode))?.Value;

            if(xmlValue != null)
            {
                return int.TryParse(xmlValue, out var intValue) ? (int?)intValue : null;
            }

            return null;
        }

        /// <summary>
        /// Version.TryParse needs two to four numeric parts, so "1" or "1.x" give null. "1.0" gives
        /// major 1 and minor 0, with build and revision set to -1.
        /// </summary>
        private Version ParseVersionInformationFromChildNode(XElement parentElement, string childNode)
        {
            var xmlValue = ParseStringInformationFromChildNode(parentElement, childNode);

            if(xmlValue != null)
            {
                return System.Version.TryParse(xmlValue, out var versionValue) ? versionValue : null;
            }

            return null;
        }

        /// <summary>
        /// bool.TryParse accepts "true" and "false" in any letter case, while "1", "yes" or "" give
        /// null.
        /// </summary>
        private bool? ParseBoolValueFromChildNode(XElement parentElement, string childNode)
        {
            var xmlValue = ParseStringInformationFromChildNode(parentElement, childNode);

            if (xmlValue != null)
            {
                return bool.TryParse(xmlValue, out var boolValue) ? (bool?)boolValue : null;
            }

            return null;
        }

        /// <summary>
        /// These are the element names that the helpers match exactly, so changing one changes
        /// which XML is recognised. Some names, such as datapoints and datapoint, are used at more
        /// than one level of the tree.
        /// </summary>
        internal static class XmlConstant
        {
            public const string FileFormatVersion = "fileFormatVersion";
            public const string ExportToolName = "exportToolName";
            public const string ExportToolVersion = "exportToolVersion";
            public const string ExportToolManufacturer = "exportToolManufacturer";
            public const string ObvobexMinVersion = "obvobexMinVersion";
            public const string ProjectName = "projectName";

            public const string ProjectSettings = "projectSettings";
            public const string VisualizationSettings = "visualizationSettings";
            public const string AlarmSystemSettings = "alarmSystemSettings";
            public const string DoorCommunicationSettings = "doorCommunicationSettings";
            public const string LogicEditorSettings = "logicEditorSettings";
            public const string ScenesSettings = "scenesSettings"; 
            public const string SecureDeviceAccessSettings = "secureDeviceAccessSettings";
            public const string TimerSettings = "timerSettings";

            public const string Locations = "locations";
            public const string Location = "location";
            public const string Id = "id";
            public const string IconId = "iconId";
            public const string Name = "name";
            public const string Login = "login";
            public const string Type = "type";

            public const string Devices = "devices";
            public const string Device = "device";
            public const string Version = "version";

            public const string Functions = "functions";
            public const string Function = "function";
            public const string ChannelType = "channelType";
            public const string Trade = "trade";

            public const string Datapoints = "datapoints";
            public const string Datapoint = "datapoint";
            public const string Index = "index";
            public const string DatapointId = "datapointId";

            public const string Parameters = "parameters";
            public const string Parameter = "parameter";
            public const string Key = "key";
            public const string Value = "value";

            public const string DeviceId = "deviceId";
            public const string Dpt = "dpt";
            public const string WriteGroupAddress = "writeGroupAddress";
            public const string ReadGroupAddress = "readGroupAddress";
            public const string ListenerGroupAddresses = "listenerGroupAddresses";
            public const string ListenerGroupAddress = "listenerGroupAddress";
            public const string DefaultValue = "defaultValue";
            public const string DefaultValueInit = "defaultValueInit";
            public const string PersistValue = "persistValue";

            public const string Role = "role";

            public const string Users = "users";
            public const string User = "user";
        }
    }
}
