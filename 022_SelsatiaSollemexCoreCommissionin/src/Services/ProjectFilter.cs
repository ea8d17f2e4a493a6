/*
 * Decides which entries of an unpacked project archive, keyed by path, to keep for one device, and
 * reads visualization-master details from it. Subdevice XML files flagged IsVisuMaster yield
 * VisuMasterInformation records. FilterFiles then chains three deferred filters over the entry
 * paths: one strips master-specific collections and other devices' project parts when another
 * device is master, one drops projectzips entries, and one drops a DualTec application's entries
 * unless the target subdevice is DualTec. The chain runs only when FilterFiles materializes it, so
 * XML and conversion errors surface there.
 */
namespace Selsatia.Sollemex.Core.Commissioning.Services
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Linq;
    using Interfaces.Services;
    using log4net;
    using Contracts.Projects;
    using Universal.Logging;

    /// <summary>
    /// Filters a project for unnecessary parts to reduce its size
    /// </summary>
    internal class ProjectFilter : IProjectFilter
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ProjectFilter));
        /// <summary>
        /// Each path pattern is anchored at the start and built from one repeated segment: a dollar
        /// sign followed by hexadecimal groups of 8-4-4-4-12 characters. Each further folder level
        /// adds one such segment.
        /// </summary>
        private static readonly Regex ProjectExpression =
            new Regex(@"^projects/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}.xml");
        private static readonly Regex ProjectPartExpression =
            new Regex(@"^projects/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}/projectparts/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}.xml");
        private static readonly Regex ApplicationsExpression =
            new Regex(@"^projects/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}/applications/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}.xml");
        /// <summary>
        /// This pattern has no file ending, so matching it against a subdevice path returns just
        /// the device folder prefix. GetVisuMasterInformation relies on this.
        /// </summary>
        private static readonly Regex DeviceExpression =
            new Regex(@"^projects/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}/projectparts/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}/devices/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}");
        private static readonly Regex SubDeviceExpression =
            new Regex(@"^projects/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}/projectparts/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}/devices/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}/subdevices/\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}.xml");
        private const string GuidFileIdentifier = @"\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}";
        /// <summary>
        /// These names are matched as substrings of entry paths by ValidateFullProject.
        /// </summary>
        private const string ChannelsCollection = "channels";
        private const string DataPointsCollection = "devicedatapoints";
        /// <summary>
        /// Every element lookup combines this namespace with a local name, so elements in any other
        /// namespace are not found.
        /// </summary>
        private static readonly XNamespace Namespace = @"http://service.schema.selsatia.de/configuration";
        /// <summary>
        /// These names are matched as plain substrings of paths, not whole segments. They also
        /// drive ValidateCollectionsMissing.
        /// </summary>
        private static readonly string[] RemoveCollectionsToBeRemoved = { "addresses", "channelviews" };
        /// <summary>
        /// Paths containing projectparts are dropped for a non-master target unless they also
        /// contain the device id.
        /// </summary>
        private static readonly string[] CollectionToRemoveDevicesFrom = { "projectparts" };
        private static readonly string[] CollectionsToRemoveFromAllDevices = { "projectzips" };
        /// <summary>
        /// This converter produces the DualTec string that the application-type checks search for.
        /// </summary>
        private static readonly TypeConverter ApplicationTypeConverter = TypeDescriptor.GetConverter(typeof(Contracts.ApplicationType));
        private static readonly TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(Universal.Types.QualifiedName));

        /// <summary>
        /// Tries to filter a stream based on provided settings.
        /// </summary>
        /// <param name="content">
        /// The content to filter.
        /// </param>
        /// <param name="filteredEntries">
        /// The filtered entries.
        /// </param>
        /// <param name="deviceId">
        /// The device identifier.
        /// </param>
        /// <returns>
        /// A value wether the content could be filtered or not.
        /// </returns>
        public bool TryFilterVisuMaster(IDictionary<string, byte[]> content, out IReadOnlyCollection<string> filteredEntries, string deviceId = null)
        {
            // Any exception from the chain is logged, and the caller gets every key unfiltered
            // together with false. This includes malformed XML, a non-boolean IsVisuMaster value,
            // or duplicate elements hit by SingleOrDefault.
            try
            {
                return FilterFiles(content, out filteredEntries, deviceId);
            }
            catch (Exception e)
            {
                Log.Error($"Filtering the content for {deviceId} failed.\n{e.Message}");
                filteredEntries = new ReadOnlyCollection<string>(content.Keys.ToList());
                return false;
            }
        }

        /// <summary>
        /// Only the first master found is used. Its entity file is read only when
        /// ValidateFullProject reports the archive as not full. Each field is the text of the
        /// single matching element, or empty if that element is absent. With no master, a full
        /// project, or an unparsable file, the result only sets IsFullFledgedProject. Nothing is
        /// caught here: a missing entity file key throws KeyNotFoundException, and duplicate
        /// elements throw from SingleOrDefault.
        /// </summary>
        public IVisualizationMetaData GetVisualizationMetaData(IDictionary<string, byte[]> content)
        {
            return GetVisuMasterInformation(content)?.FirstOrDefault() is { } visuMasterInformation && !ValidateFullProject(content, visuMasterInformation)
                    && content[visuMasterInformation.EntityFile] is { } buffer
                && ParseBuffer(buffer) is { } document
                    ? new VisualizationMetaData
                    {
                        IsFullFledgedProject = false,
                        VisuMasterDeviceName = (document.Descendants(Namespace + XmlElement.EntityName).SingleOrDefault()?.Value) ?? string.Empty,
                        VisuMasterDeviceIpAddress = (document.Descendants(Namespace + XmlElement.IpAddress).SingleOrDefault()?.Value) ?? string.Empty,
                        VisuMasterDeviceMacAddress = (document.Descendants(Namespace + XmlElement.MacAddress).SingleOrDefault()?.Value) ?? string.Empty,
                        VisuMasterDeviceId = (document.Descendants(Namespace + XmlElement.DeviceId).SingleOrDefault()?.Value) ?? string.Empty
                    }
                    : new VisualizationMetaData { IsFullFledgedProject = true };
        }

        /// <summary>
        /// Tries to filter a stream based on the provided settings.
        /// </summary>
        /// <param name="content">
        /// The content to filter.
        /// </param>
        /// <param name="filteredEntries">
        /// The filtered entries.
        /// </param>
        /// <param name="deviceId">
        /// The device identifier.
        /// </param>
        /// <returns>
        /// A value wether the content could be filtered or not.
        /// </returns>
        private static bool FilterFiles(IDictionary<string, byte[]> content, out IReadOnlyCollection<string> filteredEntries, string deviceId = null)
        {
            // Master filtering works on content.Keys. Removal of projectzips runs on its output,
            // and the DualTec stage runs last, looking up file contents in the dictionary.
            IEnumerable<string> filtered = FilterContentForNonDualtecDevices(
                FilterContentForVisuMasterIndependent(
                    FilterContentForNonVisuMaster(GetVisuMasterInformation(content).ToArray(), deviceId, content.Keys)), content, deviceId);

            // ToArray forces the deferred chain here, inside the caller's try block. A completed
            // chain always returns true.
            filteredEntries = filtered.ToArray();
            return true;
        }

        private static IEnumerable<string> FilterContentForNonDualtecDevices(IEnumerable<string> visuMasterIndependent, IDictionary<string, byte[]> content, string deviceId)
        {
            // The DualTec application's entries are dropped only when the target's subdevice file
            // is found and is not DualTec. Otherwise the input passes through unchanged.
            return !DeviceWithApplicationTypeDualtec(content, deviceId) ? FilterContentForNonDualtecDevices(visuMasterIndependent, content) : visuMasterIndependent;
        }

        private static bool DeviceWithApplicationTypeDualtec(IDictionary<string, byte[]> content, string deviceId)
        {
            // The device id is matched as a substring of subdevice paths. A null deviceId matches
            // nothing. When no file matches, FirstOrDefault gives a default pair whose Value is
            // null, and the method returns true, which keeps the DualTec content.
            var entries = content.Where(entry => SubDeviceExpression.IsMatch(entry.Key) && deviceId != null && entry.Key.Contains(deviceId));
            var foundSubDeviceContent = entries?.FirstOrDefault().Value;
            if (foundSubDeviceContent is { } subDeviceContent &&
                ParseBuffer(subDeviceContent) is { } document)
            {
                // A subdevice counts as DualTec only when the text of its first ApplicationTypes
                // element contains the DualTec string. A missing element counts as not DualTec.
                return document.Descendants(Namespace + "ApplicationTypes").FirstOrDefault() is { } applicationTypeInformation &&
                       applicationTypeInformation.Value?.Contains(ApplicationTypeConverter.ConvertToString(Contracts.ApplicationType.DualTec)) == true;
            }

            return true;
        }

        /// <summary>
        /// Filters the content from a visualization master.
        /// </summary>
        /// <param name="visualizationMasterDevices">
        /// The visualizaiton master devices.
        /// </param>
        /// <param name="deviceId">
        /// The device identifier.
        /// </param>
        /// <param name="files">
        /// The collection of files.
        /// </param>
        /// <returns>
        /// The filtered enumerable list of entries.
        /// </returns>
        private static IEnumerable<string> FilterContentForNonVisuMaster(VisuMasterInformation[] visualizationMasterDevices, string deviceId, ICollection<string> files)
        {
            return OtherDeviceIsVisualizationMaster(deviceId, visualizationMasterDevices) ?
                RemoveVisualizationMasterSpecificContentFromNonVisualizationMaster(visualizationMasterDevices, deviceId, files) :
                files;
        }

        private static IEnumerable<string> RemoveVisualizationMasterSpecificContentFromNonVisualizationMaster(
            VisuMasterInformation[] visualizationMasterDevices, string deviceId, ICollection<string> files)
        {
            // Keeps paths without addresses or channelviews, minus other devices' project parts.
            // It then appends every project file, project part file, and master entity and
            // subdevice file from the unfiltered list, so one path can appear twice.
            return RemoveUnnecessaryContent(RemoveUnnecessaryCollections(files), deviceId)
                .Concat(EvaluateNecessaryFiles(files, EvaluateNecessaryDeviceFiles(visualizationMasterDevices).ToArray()));
        }

        private static bool OtherDeviceIsVisualizationMaster(string deviceId, VisuMasterInformation[] visualizationMasterDevices)
        {
            // The caller's id is compared against DeviceId, which is the entity id without its
            // first character. Example: with masters A and B and deviceId A, Except leaves B, so
            // the result is true. With only A as master, or no master at all, the result is false.
            return visualizationMasterDevices.Select(info => info.DeviceId).Except(new[] { deviceId }).Any();
        }

        /// <summary>
        /// Gets the visualization master informations.
        /// </summary>
        /// <param name="content">
        /// The content with a visualization master.
        /// </param>
        /// <returns>
        /// The collection of visualization master informations.
        /// </returns>
        private static IEnumerable<VisuMasterInformation> GetVisuMasterInformation(IDictionary<string, byte[]> content)
        {
            // Only subdevice files are inspected. The lowercased text of the single IsVisuMaster
            // element is read as an XML boolean, so "True" and "1" both count. A non-boolean value
            // throws from XmlConvert.
            IEnumerable<KeyValuePair<string, byte[]>> enumerable = content.Where(entry => SubDeviceExpression.IsMatch(entry.Key));

            foreach (KeyValuePair<string, byte[]> keyValuePair in enumerable)
            {
                if (keyValuePair.Value is { } buffer
                && ParseBuffer(buffer) is { } document
                && document.Descendants(Namespace + XmlElement.IsVisuMaster) is { } isVisuMasterValues
                && isVisuMasterValues.SingleOrDefault() is { } isVisuMasterValue
                && isVisuMasterValue.Value is { } visuMasterValue
                && XmlConvert.ToBoolean(visuMasterValue.ToLower()))
                {
                    // Example, with GUID segments P, Q, D and S: for the path
                    // projects/$P/projectparts/$Q/devices/$D/subdevices/$S.xml, subDeviceId is $S,
                    // entityFile is projects/$P/projectparts/$Q/devices/$D.xml, and entityId is
                    // $D.
                    var projectFile = keyValuePair.Key;
                    var subDeviceId = GetIdFromPath(projectFile);
                    var entityFile = DeviceExpression.Match(keyValuePair.Key).Value + ".xml";
                    var entityId = GetIdFromPath(entityFile);
                    yield return new VisuMasterInformation { EntityId = entityId, EntityFile = entityFile, SubDeviceId = subDeviceId, SubDeviceFile = projectFile };
                }
            }
        }

        /// <summary>
        /// Returns the text after the last slash with ".xml" removed, keeping the leading "$".
        /// Example: "a/$1.xml" gives lastIndexOf 0, and Substring(2) yields "$1". Backslash is
        /// tried only when the slash search gives a negative value, which also happens when the
        /// only slash is at index 0. With neither separator present, the whole path is used.
        /// Replace strips every ".xml", not only a trailing one.
        /// </summary>
        private static string GetIdFromPath(string path)
        {
            var lastIndexOf = path.LastIndexOf("/", StringComparison.InvariantCulture) - 1;
            if (lastIndexOf < 0)
            {
                lastIndexOf = path.LastIndexOf("\\", StringComparison.InvariantCulture) - 1;
            }

            return path.Substring(lastIndexOf + 2).Replace(".xml", string.Empty);
        }

        private static XDocument ParseBuffer(byte[] buffer)
        {
            // Decodes the bytes as UTF-8, skipping a leading UTF-8 byte order mark if one is
            // present. Malformed XML throws from XDocument.Parse.
            var preamble = Encoding.UTF8.GetPreamble();
            return StartsWith(buffer, preamble) ?
                Encoding.UTF8.GetString(buffer, preamble.Length, buffer.Length - preamble.Length) is { } deviceContent && XDocument.Parse(deviceContent) is { } document ?
                    document :
                    null :
                Encoding.UTF8.GetString(buffer) is { } chars && XDocument.Parse(chars) is { } interDocument ?
                    interDocument :
                    null;
        }

        private static bool StartsWith(byte[] buffer, byte[] preamble)
        {
            // A buffer shorter than the preamble, such as an empty one, returns false.
            if (buffer.Length >= preamble.Length)
            {
                for (int i = 0; i < preamble.Length; i++)
                {
                    if (!buffer[i].Equals(preamble[i]))
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Evaluates the necessary device files for the visualization master.
        /// </summary>
        /// <param name="devices">
        /// The devices with the subdevice and entity.
        /// </param>
        /// <returns>
        /// The necessary device files for the visualization master to work.
        /// </returns>
        private static IEnumerable<string> EvaluateNecessaryDeviceFiles(params VisuMasterInformation[] devices)
        {
            // For each master, yields the entity file before the subdevice file, and skips null or
            // empty paths.
            foreach (var device in devices)
            {
                if (!string.IsNullOrEmpty(device.EntityFile))
                {
                    yield return device.EntityFile;
                }

                if (!string.IsNullOrEmpty(device.SubDeviceFile))
                {
                    yield return device.SubDeviceFile;
                }
            }
        }

        /// <summary>
        /// Evaluates the necessary files with the used devices.
        /// </summary>
        /// <param name="files">
        /// The project file entries.
        /// </param>
        /// <param name="devices">
        /// The devices to remove from the visualization master independently.
        /// </param>
        /// <returns>
        /// The collection of all necessary files.
        /// </returns>
        private static IEnumerable<string> EvaluateNecessaryFiles(IEnumerable<string> files, params string[] devices)
        {
            foreach (var entry in files)
            {
                // Order is preserved. Entries in devices must match the whole string, unlike the
                // substring tests used elsewhere.
                if (ProjectExpression.IsMatch(entry)
                    || ProjectPartExpression.IsMatch(entry)
                    || devices.Contains(entry))
                {
                    yield return entry;
                }
            }
        }

        /// <summary>
        /// A null condition keeps every entry. Entries are tested only as the result is enumerated.
        /// </summary>
        private static IEnumerable<string> ConditionalFilter(IEnumerable<string> content, Predicate<string> condition = null)
        {
            foreach (var entry in content)
            {
                if (condition == null || condition(entry))
                {
                    yield return entry;
                }
            }
        }

        private static IEnumerable<string> RemoveUnnecessaryCollections(IEnumerable<string> content) =>
            ConditionalFilter(content, entry => !RemoveCollectionsToBeRemoved.Any(entry.Contains));

        private static IEnumerable<string> RemoveUnnecessaryContent(IEnumerable<string> content, string deviceId) =>
            ConditionalFilter(content, entry => !CollectionToRemoveDevicesFrom.Any(entry.Contains) || entry.Contains(deviceId));

        private static IEnumerable<string> FilterContentForVisuMasterIndependent(IEnumerable<string> content) =>
            ConditionalFilter(content, entry => !CollectionsToRemoveFromAllDevices.Any(entry.Contains));

        private static IEnumerable<string> FilterContentForNonDualtecDevices(IEnumerable<string> content, IDictionary<string, byte[]> dictionary)
        {
            // Only the first DualTec application in the dictionary's enumeration order is used.
            // Its id keeps the "$", and every path containing that id is removed.
            string dualtecApplicationId = dictionary
                .Where(kv => ApplicationsExpression.IsMatch(kv.Key))
                .Where(kv => IsDualtecApplication(kv.Value))
                .Select(kv => GetIdFromPath(kv.Key))
                .FirstOrDefault();

            return dualtecApplicationId is null ? content : ConditionalFilter(content, entry => !entry.Contains(dualtecApplicationId));
        }

        private static bool IsDualtecApplication(byte[] content)
        {
            // Unlike the subdevice check, this reads the singular ApplicationType element of an
            // application file.
            return content is { } &&
                   ParseBuffer(content) is { } document &&
                   document.Descendants(Namespace + "ApplicationType").FirstOrDefault() is { } applicationTypeInformation &&
                   applicationTypeInformation.Value?.Contains(ApplicationTypeConverter.ConvertToString(Contracts.ApplicationType.DualTec)) == true;
        }

        /// <summary>
        /// Returns true only when every name is absent from all paths. Example: if addresses
        /// appears but channelviews never does, the count is 1 of 2, so the result is false.
        /// </summary>
        private static bool ValidateCollectionsMissing(params string[] entryPaths)
        {
            int numberOfMatchingEntries = 0;
            foreach (string collection in RemoveCollectionsToBeRemoved)
            {
                if (!entryPaths.Any(entryPath => entryPath.Contains(collection)))
                {
                    Log.Debug($"The collection '{collection}' is missing in the project.");
                    numberOfMatchingEntries++;
                }
            }

            return numberOfMatchingEntries >= RemoveCollectionsToBeRemoved.Length;
        }

        private static bool ValidateFullProject(IDictionary<string, byte[]> content, VisuMasterInformation visuMasterInformation = null)
        {
            // Any path still holding one of these collections marks the project as full.
            if (!ValidateCollectionsMissing(content.Keys.ToArray()))
            {
                return true;
            }

            // With both collections absent, the project is full if no master info is given, or if
            // some single path contains the entity id, the subdevice id, "channels" and
            // "devicedatapoints".
            return visuMasterInformation == null ||
                   (!ValidateCollectionsMissing(content.Keys.ToArray()) ||
                    content.Keys.Any(path => path.Contains(visuMasterInformation.EntityId) &&
                                             path.Contains(visuMasterInformation.SubDeviceId) &&
                                             path.Contains(ChannelsCollection) &&
                                             path.Contains(DataPointsCollection)));
        }

        /// <summary>
        /// Holds the file paths and ids of one master's device and subdevice. DeviceId drops
        /// EntityId's first character, the "$" that GetIdFromPath keeps.
        /// </summary>
        private class VisuMasterInformation
        {
            public string DeviceId => EntityId?.Substring(1);

            public string EntityId
            {
                get;
                set;
            }

            public string EntityFile
            {
                get;
                set;
            }

            public string SubDeviceId
            {
                get;
                set;
            }

            public string SubDeviceFile
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Local element names, combined with Namespace for lookups. DeviceId reads the EntityId
        /// element.
        /// </summary>
        private struct XmlElement
        {
            public const string IsVisuMaster = "IsVisuMaster";
            public const string EntityName = "EntityName";
            public const string IpAddress = "IpAddress";
            public const string MacAddress = "MacAddress";
            public const string DeviceId = "EntityId";
        }
    }
}
