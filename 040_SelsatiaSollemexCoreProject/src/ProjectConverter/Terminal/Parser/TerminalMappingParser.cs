/*
 * Reads an XML document whose root is named "mapping" into a dictionary of terminal mappings keyed
 * by terminal version number. Room and function elements are parsed lazily into scope objects, one
 * per definition type id, each carrying the terminal versions listed on its definitions element.
 * Parse collects every version named anywhere and, for each one, builds a room dictionary and a
 * per-device function dictionary from the scopes that list it. Incomplete entries are logged and
 * left out, and the small helper parsers return null for unusable text, logging only when the
 * value is marked non-nullable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Rules;
using Selsatia.Sollemex.Universal.Types;
using log4net;
using Selsatia.Sollemex.Universal.Logging;

namespace Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Parser
{
    public class TerminalMappingParser : ParserBase, ITerminalMappingParser
    {
        #region nested classes

        /// <summary>
        /// Extends the room match with the terminal versions it applies to; Parse uses these only
        /// to choose which versions a room belongs to, then exposes it as IRoomMatch.
        /// </summary>
        private class RoomScope : RoomMatch
        {
            #region properties

            public IEnumerable<int> TerminalVersions { get; internal set; }

            #endregion
        }

        /// <summary>
        /// Extends the function match with the device packages and terminal versions that Parse
        /// uses to place the function under each version and each device.
        /// </summary>
        private class FunctionScope : FunctionMatch
        {
            #region properties

            public IEnumerable<IDeviceIdentifier> DevicePackages { get; internal set; }

            public IEnumerable<int> TerminalVersions { get; internal set; }

            #endregion
        }

        #endregion

        #region xml

        /// <summary>
        /// The root is checked by local name only, but child lookups convert these strings to XName
        /// with no namespace, so child elements must be in no namespace to be found.
        /// </summary>
        private struct XmlNode
        {
            #region const fields

            public const string Mapping = "mapping";
            public const string Rooms = "rooms";
            public const string Room = "room";
            public const string Scope = "scope";
            public const string Definitions = "definitions";
            public const string Definition = "definition";
            public const string Functions = "functions";
            public const string Function = "function";
            public const string Datapoints = "datapoints";
            public const string Datapoint = "datapoint";
            public const string Packages = "packages";
            public const string Package = "package";

            #endregion
        }

        private struct XmlAttribute
        {
            #region const fields

            public const string Supported = "supported";
            public const string IconId = "iconId";
            public const string SubType = "subType";
            public const string UiType = "uiType";
            public const string TerminalVersions = "terminalVersions";
            public const string TypeId = "typeId";
            public const string Urn = "urn";
            public const string Channel = "channel";
            public const string WriteIndex = "writeIndex";
            public const string ReadIndex = "readIndex";
            public const string NameResource = "nameResource";
            public const string WriteSuffix = "writeSuffix";
            public const string ReadSuffix = "readSuffix";
            public const string Id = "id";
            public const string MinVersion = "minVersion";

            #endregion
        }

        #endregion

        #region fields

        /// <summary>
        /// Shared, read-only converters created once per type and used by ParseTypedElementSubType
        /// and ParseUiType.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(TerminalMappingParser));

        private static readonly TypeConverter TypedElementSubTypeConverter =
            TypeDescriptor.GetConverter(typeof(TypedElementSubTypeEnum));

        private static readonly TypeConverter UiTypeConverter = TypeDescriptor.GetConverter(typeof(UiTypeEnum));

        #endregion

        #region methods of interface IConfigurationMappingParser

        /// <summary>
        /// Returns null when the document has no root or the root is not named "mapping". Example:
        /// a room listing versions "1,2" and a function listing "2,3" give keys 1, 2 and 3; version
        /// 1 holds only the room and an empty device mapping, and version 3 only the function.
        /// </summary>
        public IDictionary<int, ITerminalMapping> Parse(XDocument document)
        {
            var mapping = document.Root;
            if (!(mapping?.Name.LocalName.Equals(XmlNode.Mapping) ?? false))
            {
                return default;
            }

            var result = new Dictionary<int, TerminalMapping>();

            // ToArray runs the lazy parsers once, so their error logging happens once rather than
            // on each Where and SelectMany pass below.
            var rooms = this.ParseRooms(mapping.Element(XmlNode.Rooms)).ToArray();
            var functions = this.ParseFunctions(mapping.Element(XmlNode.Functions)).ToArray();

            // Distinct gives one entry per version, so result.Add further down cannot receive a
            // duplicate key; the order is that of first appearance, rooms before functions.
            var terminalVersions = rooms.SelectMany(room => room.TerminalVersions)
                .Concat(functions.SelectMany(function => function.TerminalVersions)).Distinct().ToArray();

            for (var i = 0; i < terminalVersions.Length; i++)
            {
                var terminalVersion = terminalVersions[i];

                var roomScopes = rooms.Where(room => room.TerminalVersions.Contains(terminalVersion)).ToArray();
                var functionScopes = functions.Where(function => function.TerminalVersions.Contains(terminalVersion))
                    .ToArray();

                // A function that lists several packages is placed under each of those devices.
                var devicePackages = functionScopes.SelectMany(function => function.DevicePackages).Distinct()
                    .ToArray();
                var deviceMapping = new Dictionary<IDeviceIdentifier, IDeviceMatch>();
                foreach (var identifier in devicePackages)
                {
                    var funktionMapping = new Dictionary<int, IFunctionMatch>();
                    foreach (var functionMatch in functionScopes.Where(fun => fun.DevicePackages.Contains(identifier)))
                    {
                        // If two function scopes for the same version and device share a type id,
                        // the first one kept is the earlier in the document and later ones are
                        // only logged.
                        if (funktionMapping.ContainsKey(functionMatch.Id))
                        {
                            Log.Error($"The function with the id {functionMatch.Id} was listed more than once.");
                        }
                        else
                        {
                            funktionMapping.Add(functionMatch.Id, functionMatch);
                        }
                    }

                    var deviceMatch = new DeviceMatch { Identifier = identifier, FuntionMapping = funktionMapping };
                    deviceMapping.Add(identifier, deviceMatch);
                }

                var terminalMapping = new TerminalMapping
                {
                    Version = terminalVersion,
                    RoomMapping = roomScopes.Cast<IRoomMatch>().ToDictionary(entry => entry.Id, entry => entry),
                    DeviceMapping = deviceMapping
                };
                result.Add(terminalMapping.Version, terminalMapping);
            }

            // The values are recast to the interface because Dictionary<int, TerminalMapping>
            // cannot be returned directly as IDictionary<int, ITerminalMapping>.
            return result.ToDictionary(entry => entry.Key, entry => (ITerminalMapping)entry.Value);
        }

        #endregion

        #region methods

        /// <summary>
        /// A missing rooms element yields no rooms instead of failing.
        /// </summary>
        private IEnumerable<RoomScope> ParseRooms(XElement rooms)
        {
            foreach (var room in rooms?.Elements(XmlNode.Room) ?? new XElement[0])
            {
                foreach (var scope in this.ParseRoom(room))
                {
                    if (scope != null)
                    {
                        yield return scope;
                    }
                }
            }
        }

        /// <summary>
        /// A room needs an icon id, a sub type, a UI type and a scope/definitions element;
        /// otherwise one error is logged and nothing is yielded. One element yields one scope per
        /// definition type id, all sharing the same attribute values and the same terminal versions
        /// array, with Type fixed to AreaPoint. Because this is an iterator, the check and the log
        /// happen only when the sequence is enumerated.
        /// </summary>
        private IEnumerable<RoomScope> ParseRoom(XElement room)
        {
            var iconId = this.ParseInteger(room?.Attribute(XmlAttribute.IconId));
            var subType = this.ParseTypedElementSubType(room?.Attribute(XmlAttribute.SubType), false);
            var uiType = this.ParseUiType(room?.Attribute(XmlAttribute.UiType), false);

            var definitions = room?.Element(XmlNode.Scope)?.Element(XmlNode.Definitions);

            if (iconId != null && subType != null && uiType != null && definitions != null)
            {
                // With no terminalVersions attribute this array is empty, so Parse places the
                // resulting rooms under no version.
                var terminalVersions = this.ParseVersionArray(definitions.Attribute(XmlAttribute.TerminalVersions))
                    .ToArray();
                var typeIds = this.ParseDefinitions(definitions).ToArray();

                foreach (var typeId in typeIds)
                {
                    var room2 = new RoomScope
                    {
                        Id = typeId,
                        IconId = iconId.Value,
                        SubType = subType.Value,
                        UiType = uiType.Value,
                        Type = TypedElementTypeEnum.AreaPoint,
                        TerminalVersions = terminalVersions
                    };
                    yield return room2;
                }
            }
            else
            {
                Log.Error($"Failed to parse room ({room}).");
            }
        }

        private IEnumerable<FunctionScope> ParseFunctions(XElement functions)
        {
            foreach (var function in functions?.Elements(XmlNode.Function) ?? new XElement[0])
            {
                foreach (var scope in this.ParseFunction(function))
                {
                    if (scope != null)
                    {
                        yield return scope;
                    }
                }
            }
        }

        /// <summary>
        /// Accepts two shapes. An element with supported="false" needs only definitions and
        /// packages and yields scopes holding just id, versions and packages. Any other element,
        /// including supported="true" or no supported attribute, must also have an icon id, urn,
        /// channel and datapoints. Example: supported="false" with two definitions yields two bare
        /// scopes sharing one packages array; the same element without supported and without a urn
        /// logs an error and yields nothing.
        /// </summary>
        private IEnumerable<FunctionScope> ParseFunction(XElement function)
        {
            var supported = this.ParseBool(function?.Attribute(XmlAttribute.Supported));
            var iconId = this.ParseInteger(function?.Attribute(XmlAttribute.IconId));
            var functionUrn = this.ParseString(function?.Attribute(XmlAttribute.Urn));
            var channelUrn = this.ParseString(function?.Attribute(XmlAttribute.Channel));
            var datapoints = function?.Element(XmlNode.Datapoints);
            var definitions = function?.Element(XmlNode.Scope)?.Element(XmlNode.Definitions);
            var packages = function?.Element(XmlNode.Scope)?.Element(XmlNode.Packages);

            // supported.Value is read only after the null check, so a missing or unparsable
            // supported attribute falls through to the full check below.
            if (supported != null && !supported.Value && definitions != null && packages != null)
            {
                var devicePackages = this.ParsePackages(packages).ToArray();
                var terminalVersions = this.ParseVersionArray(definitions.Attribute(XmlAttribute.TerminalVersions))
                    .ToArray();
                var typeIds = this.ParseDefinitions(definitions).ToArray();
                foreach (var typeId in typeIds)
                {
                    var function2 = new FunctionScope { Id = typeId, TerminalVersions = terminalVersions, DevicePackages = devicePackages };
                    yield return function2;
                }
            }
            else if (iconId != null && functionUrn != null && channelUrn != null && datapoints != null &&
                     definitions != null && packages != null)
            {
                // The datapoint and package arrays are built once and shared by every scope this
                // element yields.
                var datapointsList = this.ParseDatapoints(datapoints).ToArray();
                var devicePackages = this.ParsePackages(packages).ToArray();
                var terminalVersions = this.ParseVersionArray(definitions.Attribute(XmlAttribute.TerminalVersions))
                    .ToArray();
                var typeIds = this.ParseDefinitions(definitions).ToArray();
                foreach (var typeId in typeIds)
                {
                    var function2 = new FunctionScope
                    { 
                        Id = typeId, 
                        IconId = iconId.Value, 
                        FunctionUrn = functionUrn, 
                        ChannelUrn = channelUrn, 
                        Datapoints = datapointsList,
                        TerminalVersions = terminalVersions, 
                        DevicePackages = devicePackages 
                    };
                    yield return function2;
                }
            }
            else
            {
                Log.Error($"Failed to parse function ({function}).");
            }
        }

        /// <summary>
        /// Datapoints that ParseDatapoint rejects are dropped, so a function can end up with fewer
        /// datapoints than its XML lists, or none.
        /// </summary>
        private IEnumerable<IDatapointMatch> ParseDatapoints(XElement datapoints)
        {
            foreach (var datapoint in datapoints?.Elements(XmlNode.Datapoint) ?? new XElement[0])
            {
                var point = this.ParseDatapoint(datapoint);
                if (point != null)
                {
                    yield return point;
                }
            }
        }

        /// <summary>
        /// A datapoint is rejected only when it has neither index or no urn; a missing suffix is
        /// logged but the datapoint is still created. A missing index is stored as 0, so a
        /// read-only point with readIndex="3" gets WriteIndex 0. A missing name resource logs
        /// "Attribute should not be empty." and stays null.
        /// </summary>
        private IDatapointMatch ParseDatapoint(XElement datapoint)
        {
            var readIndex = this.ParseInteger(datapoint.Attribute(XmlAttribute.ReadIndex));
            var writeIndex = this.ParseInteger(datapoint.Attribute(XmlAttribute.WriteIndex));
            var nameResource = this.ParseString(datapoint.Attribute(XmlAttribute.NameResource), false);
            var typeUrn = this.ParseString(datapoint.Attribute(XmlAttribute.Urn), false);
            var readSuffix = datapoint.Attribute(XmlAttribute.ReadSuffix)?.Value;
            var writeSuffix = datapoint.Attribute(XmlAttribute.WriteSuffix)?.Value;

            if (readIndex == null && writeIndex == null)
            {
                Log.Error("Datapoint " + nameResource + " has no read nor write index.");
            }

            if (readIndex != null && readSuffix == null)
            {
                Log.Error("Datapoint " + nameResource + " has no valild read suffix.");
            }

            if (writeIndex != null && writeSuffix == null)
            {
                Log.Error("Datapoint " + nameResource + " has no valid write suffix.");
            }

            if ((readIndex == null && writeIndex == null) || typeUrn == null)
            {
                return default;
            }

            return new DatapointMatch
            {
                ReadIndex = readIndex ?? default,
                WriteIndex = writeIndex ?? default,
                NameResource = nameResource,
                TypeUrn = typeUrn,
                ReadSuffix = readSuffix,
                WriteSuffix = writeSuffix
            };
        }

        /// <summary>
        /// There is no null check here; ParseFunction calls this only after confirming that the
        /// packages element exists.
        /// </summary>
        private IEnumerable<DeviceIdentifier> ParsePackages(XElement packages)
        {
            var packageNodes = packages.Elements(XmlNode.Package);

            foreach (var packageNode in packageNodes)
            {
                var package = this.ParsePackage(packageNode);
                if (package != null)
                {
                    yield return package;
                }
            }
        }

        private DeviceIdentifier ParsePackage(XElement package)
        {
            var packageType = this.ParseString(package.Attribute(XmlAttribute.Id), false);
            // Version.TryParse needs two to four dot-separated parts, so "1.2" is accepted while
            // "1" is logged and the package is skipped.
            var minVersion = this.ParseVersion(package.Attribute(XmlAttribute.MinVersion), false);

            if (packageType == null || minVersion == null)
            {
                return default;
            }

            return new DeviceIdentifier {PackageType = packageType, MinVersion = minVersion};
        }

        /// <summary>
        /// Each definition contributes its typeId; definitions whose typeId is missing or not an
        /// integer are logged and skipped.
        /// </summary>
        private IEnumerable<int> ParseDefinitions(XElement definitions)
        {
            var definitionNodes = definitions.Elements(XmlNode.Definition);

            foreach (var definitionNode in definitionNodes)
            {
                var typeId = this.ParseInteger(definitionNode.Attribute(XmlAttribute.TypeId), false);
                if (typeId != null)
                {
                    yield return typeId.Value;
                }
            }
        }

        /// <summary>
        /// Whitespace-only text is treated like a missing attribute; nullable only controls whether
        /// that case is logged.
        /// </summary>
        private string ParseString(XAttribute attribute, bool nullable = true)
        {
            if (string.IsNullOrWhiteSpace(attribute?.Value))
            {
                if (!nullable)
                {
                    Log.Error("Attribute should not be empty.");
                }

                return default;
            }

            return attribute.Value;
        }

        /// <summary>
        /// Splits on commas and parses each piece as an integer. NumberStyles.Integer allows
        /// surrounding spaces, so "1, 2" gives 1 and 2, while "1,,2" logs an error for the empty
        /// piece and still gives 1 and 2.
        /// </summary>
        private IEnumerable<int> ParseVersionArray(XAttribute attribute)
        {
            foreach (var text in attribute?.Value.Split(',') ?? new string[0])
            {
                var version = this.ParseInteger(text, false);
                if (version != null)
                {
                    yield return version.Value;
                }
            }
        }

        private Version ParseVersion(XAttribute attribute, bool nullable = true)
        {
            return this.ParseVersion(attribute?.Value, nullable);
        }

        /// <summary>
        /// The attribute overloads pass a null value through when the attribute is absent, so the
        /// string overloads decide whether to log.
        /// </summary>
        private int? ParseInteger(XAttribute attribute, bool nullable = true)
        {
            return this.ParseInteger(attribute?.Value, nullable);
        }

        private bool? ParseBool(XAttribute attribute, bool nullable = true)
        {
            return this.ParseBool(attribute?.Value, nullable);
        }

        private Version ParseVersion(string text, bool nullable = true)
        {
            if (Version.TryParse(text ?? string.Empty, out var value))
            {
                return value;
            }

            if (!nullable)
            {
                Log.Error(text + " is not a valid version value.");
            }

            return default;
        }

        /// <summary>
        /// Uses the invariant culture, so the result does not depend on the machine's locale; null
        /// is parsed as an empty string, which fails.
        /// </summary>
        private int? ParseInteger(string text, bool nullable = true)
        {
            if (int.TryParse(text ?? string.Empty, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value))
            {
                return value;
            }

            if (!nullable)
            {
                Log.Error(text + " is not a valid integer value.");
            }

            return default;
        }

        /// <summary>
        /// bool.TryParse accepts "true" or "false" in any letter case, with surrounding whitespace
        /// allowed.
        /// </summary>
        private bool? ParseBool(string text, bool nullable = true)
        {
            if (bool.TryParse(text ?? string.Empty, out var value))
            {
                return value;
            }

            if (!nullable)
            {
                Log.Error(text + " is not a valid bool value.");
            }

            return default;
        }

        private TypedElementSubTypeEnum? ParseTypedElementSubType(XAttribute attribute,
            bool nullable = true)
        {
            var result = TypedElementSubTypeConverter.ConvertFromString(attribute?.Value ?? string.Empty) as
                TypedElementSubTypeEnum?;
            // Here default is the null of the nullable enum, so an enum value of zero is not
            // treated as missing; only a result that is not this enum type is logged.
            if (result == default && !nullable)
            {
                Log.Error(attribute?.Value + " is not a valid typed element sub type value.");
            }

            return result;
        }

        private UiTypeEnum? ParseUiType(XAttribute attribute, bool nullable = true)
        {
            // Mirrors ParseTypedElementSubType for UiTypeEnum, using the shared UiTypeConverter
            // and the same null-based check.
            var result = UiTypeConverter.ConvertFromString(attribute?.Value ?? string.Empty) as
                UiTypeEnum?;
            if (result == default && !nullable)
            {
                Log.Error(attribute?.Value + " is not a valid UI type value.");
            }

            return result;
        }

        #endregion
    }
}
