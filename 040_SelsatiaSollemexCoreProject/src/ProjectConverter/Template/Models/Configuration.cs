/*
 * Holds a parsed project template configuration as a tree of plain data objects. The root carries
 * file and export metadata, project settings, a nested location hierarchy, users and top-level
 * datapoints, and each location carries its own child locations, devices and functions. Setters
 * are internal, so outside this assembly the objects are read-only. The parser fills them in one
 * pass, leaving a value null when its XML element is absent or unreadable and a collection empty
 * when its section is missing.
 */
using System;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Models
{
    /// <summary>
    /// The root of the tree; ConfigurationParserV1.Parse sets each of its properties once through
    /// an object initializer.
    /// </summary>
    public class Configuration : IConfiguration
    {
        /// <summary>
        /// This is null when the element is missing or is not a version string of two to four
        /// numeric parts.
        /// </summary>
        public Version         FileFormatVersion       { get; internal set; }
        public string          ExportToolName          { get; internal set; }
        public string          ExportToolVersion       { get; internal set; }
        public string          ExportToolManufacturer  { get; internal set; }
        public Version         ObvobexMinVersion           { get; internal set; }
        public string          ProjectName             { get; internal set; }


        public IProjectSettings Settings { get; internal set; }
        public ILocation[] Locations { get; internal set; }
        public IUser[]     Users     { get; internal set; }
        public IDatapoint[] Datapoints { get; internal set; }

        /// <summary>
        /// Each flag is null unless its element holds text that bool.TryParse accepts, so an absent
        /// flag and an invalid one both read as null, not false.
        /// </summary>
        public class ProjectSettings : IProjectSettings
        {
            public bool? VisualizationSettings { get; internal set; }
            public bool? AlarmSystemSettings { get; internal set; }
            public bool? LogicEditorSettings { get; internal set; }
            public bool? TimerSettings { get; internal set; }
            public bool? ScenesSettings { get; internal set; }
            public bool? DoorCommunicationSettings { get; internal set; }
            public bool? SecureDeviceAccessSettings { get; internal set; }
        }

        /// <summary>
        /// Locations nest through their own Locations array, following the nesting of location
        /// elements in the XML.
        /// </summary>
        public class Location : ILocation
        {
            public int? Id { get; internal set; }
            public string Name { get; internal set; }
            public string Type { get; internal set; }
            public int? IconId { get; internal set; }
            public ILocation[] Locations { get; internal set; }
            public IDevice[] Devices { get; internal set; }
            public IFunction[] Functions { get; internal set; }
        }

        public class Device : IDevice
        {
            public int? Id { get; internal set; }
            public string Name { get; internal set; }
            public string Type { get; internal set; }
            public Version Version { get; internal set; }

        }

        public class User : IUser
        {
            public int? Id { get; internal set;} 
            public string Login { get; internal set; }
            public string Name { get; internal set; }
            public string Role { get; internal set; }
        }

        public class Datapoint : IDatapoint
        {
            public int? Id { get; internal set; }
            public string Name { get; internal set; }
            public int? DeviceId { get; internal set; }
            public string Dpt { get; internal set; }
            public string WriteGroupAddress { get; internal set; }
            public string ReadGroupAddress { get; internal set; }
            /// <summary>
            /// Entries can be null, because each empty segment between semicolons becomes a null
            /// entry.
            /// </summary>
            public string[] ListenerGroupAddresses { get; internal set; }
            public string DefaultValueInit { get; internal set; }
            public string DefaultValue { get; internal set; }
            public bool? PersistValue { get; internal set; }
        }

        /// <summary>
        /// The parser reads a function under the location it belongs to; DeviceId is taken as a
        /// plain integer and is not checked against any device here.
        /// </summary>
        public class Function : IFunction, IFirmwareRelatedModel
        {
            public int? Id { get; internal set; }
            public int? DeviceId { get; internal set; }
            public string Name { get; internal set; }
            public string Type { get; internal set; }
            public string ChannelType { get; internal set; }
            public int? IconId { get; internal set; }
            public string Trade { get; internal set; }
            public IFunctionDataPoint[] DataPoints { get; internal set; }
            public IParameter[] Parameters { get; internal set; }
        }

        public class FunctionDatapoint : IFunctionDataPoint
        {
            public int? Index { get; internal set; }
            public int? DataPointId { get; internal set; }
        }

        public class Parameter : IParameter
        {
            public string Key { get; internal set; }
            public string Value { get; internal set; }
        }
    }
}
