/*
 * Migrates imported entries by matching channel and data point flags to device package information
 * and by repairing references to entities absent from the import. When the first device entry's
 * firmware version cannot be parsed, or MustUpdateDeviceToVersion returns null for its type and
 * major version, channels and data points are indexed in Entries together with firmware loaded
 * from binary entries. Each of them is then matched to its package model through its parent
 * device's package id. Flags are only switched on. Logic node and channel references are repaired
 * in every case, and success is returned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using Selsatia.Sollemex.Universal.Types;
using QualifiedNameConverter = Selsatia.Sollemex.Universal.Converter.QualifiedNameConverter;

namespace Selsatia.Sollemex.Core.Import
{
    public class MajorChangeHandler9To30 : IMajorChangeHandler
    {
        private static readonly log4net.ILog Log = EnUsLogManager.GetLogger(typeof(MajorChangeHandler9To30));
        /// <summary>
        /// Collections whose XML entries are indexed for the package update, matched exactly
        /// against Collection.
        /// </summary>
        private static readonly string[] EvolvedEntryTypes = { "DeviceDataPoints", "Channels", "SubDevices", "Devices" };
        private readonly IMajorChangeHandlerFirmwareService firmwareService;
        private readonly Func<IPackageDeviceModel, IMajorChangeHandlerPackageService> packageService;
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;

        public MajorChangeHandler9To30(IMajorChangeHandlerFirmwareService firmwareService,
            Func<IPackageDeviceModel, IMajorChangeHandlerPackageService> createPackageService,
                ILocalDevicePackageCollection localDevicePackageCollection)
        {
            this.firmwareService = firmwareService;
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.packageService = createPackageService;
        }

        public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
        {
            var xmlEntries = entries.OfType<IXmlEntry>().ToList();
            // The first entry in the Device collection supplies FirmwareVersion and DeviceType;
            // with none, the version text is empty and parsing fails.
            var project = xmlEntries.FirstOrDefault(entry => entry.CollectionMatches(QualifiedName.Device));
            var versionText = project?.GetElementValue<string>("FirmwareVersion") ?? string.Empty;
            // The || short-circuits, so version.Major is read only after a successful parse;
            // "9.4.1" passes major 9.
            if (!Version.TryParse(versionText, out var version) || DeviceUpdateManager.MustUpdateDeviceToVersion(project?.GetElementValue<string>("DeviceType"), version.Major) == null)
            {
                UpdateDeviceDataPointsAccordingToDevicePackageInformation(CollectEntries(entries));
            }
            // These repairs run whether or not the package update ran.
            FixLogicNodeReferences(xmlEntries);
            FixFunctionalChannelReferences(xmlEntries);

            return new MajorChangeResult
            {
                Status = MajorChangeResultStatus.Success,
                Message = string.Empty
            };
        }

        private IPackageDeviceModel GetPackageDeviceModel(IXmlEntry importedEntity, Entries entries)
        {
            IPackageDeviceModel device = null;
            var parentId = importedEntity.GetParentId(QualifiedName.Device);
            // The parent device is looked up by id across all indexed collections; finding
            // nothing, or a non-XML entry, logs an error and yields null.
            if (!(entries.GetById(importedEntity.GetParentId(QualifiedName.Device)) is IXmlEntry parentDevice))
            {
                Log.Error($"Unable to find parent device with id {parentId} of {importedEntity}");
                return device;
            }
            var packageId = firmwareService.ReadPackageId(parentDevice, "10");

            // Firmware shipped in the import is preferred; the local collection is initialised,
            // blocking on its async call, only when the package id is not found there.
            device = entries.GetFirmware(packageId);
            if (device != null) return device;
            Log.Debug($"unable to find firmware {packageId} in imported zip file. Trying to find it from local device collection.");
            localDevicePackageCollection.InitializeAsync().ConfigureAwait(false).GetAwaiter().GetResult();
            device = localDevicePackageCollection[packageId];
            if (device != null) return device;
            // A package missing from both sources aborts the whole import with an exception
            // carrying the parent device's version, name and type.
            Log.Error($"Unable to find firmware with packageId {packageId} of {parentDevice}. Aborting import!");
            throw new MissingDeviceCatalogItemException(parentDevice.GetElementValue<string>("FirmwareVersion"), parentDevice.GetElementValue<string>("EntityName"), parentDevice.GetElementValue<string>("DeviceType"));
        }

        private Entries CollectEntries(IList<IEntry> entries)
        {
            var collectedEntries = new Entries();
            foreach (var entry in entries.OfType<IXmlEntry>())
            {
                // Only XML entries of the listed collections are kept, keyed by entity id.
                if (EvolvedEntryTypes.Contains(entry.Collection))
                {
                    collectedEntries.AddEntry(entry);
                }
            }
            foreach (var entry in entries.OfType<IBinEntry>())
            {
                // A binary entry counts as firmware only when its collection is "firmwares" and
                // its path contains that word. It is indexed by package id both in the firmware
                // table and among the entries.
                if ("firmwares".Equals(entry.Collection) && entry.FileName.Contains("firmwares"))
                {
                    var firmware = firmwareService.LoadFirmwareFromBinEntry(entry);
                    collectedEntries.AddFirmware(firmware);
                    collectedEntries.AddEntry(entry, firmware.PackageId);
                }
            }
            return collectedEntries;
        }

        private void UpdateDeviceDataPointsAccordingToDevicePackageInformation(Entries entries)
        {
            // Channels are updated before data points, and each entity resolves its device model
            // again, so InitializeAsync is called again on each miss in the import.
            var channels = entries["Channels"];
            if (channels != null)
                channels.Values.ForEach(channel => UpdateChannel(channel, entries: entries));
            var dataPoints = entries["DeviceDataPoints"];
            if (dataPoints == null) return;
            dataPoints.Values.ForEach(datapoint => UpdateDeviceDatapoint(datapoint, entries: entries));
        }

        private void UpdateChannel(IEntry channel, Entries entries)
        {
            if (!(channel is IXmlEntry importedChannel)) return;
            var model = GetPackageChannelModel(importedChannel, entries);
            // A null model, as when the parent device was not found, leaves both flags untouched.
            SetBooleanValueIfSpecified(importedChannel, "Enabled", model?.Enabled);
            SetBooleanValueIfSpecified(importedChannel, "Visible", model?.Visible);
            // The entity name is taken from DisplayName even when no package model was found.
            UpdateEntityNameFromDisplayParameter(importedChannel);
        }

        private void UpdateDeviceDatapoint(IEntry datapoint, Entries entries)
        {
            if (!(datapoint is IXmlEntry importedDataPoint)) return;
            var model = GetPackageDataPointModel(importedDataPoint, entries);
            SetBooleanValueIfSpecified(importedDataPoint, "Enabled", model?.Enabled);
            SetBooleanValueIfSpecified(importedDataPoint, "Visible", model?.Visible);
        }

        private void SetBooleanValueIfSpecified(IXmlEntry importedEntry, string propertyName, bool? specification)
        {
            // Writes only when the package says true and the entry holds false; null or false
            // specifications and values that are already true are skipped, so flags are never
            // cleared.
            if (specification == null || specification.Value == false || importedEntry.GetElementValue<bool>(propertyName)) return;
            importedEntry.SetElementValue(propertyName, specification.Value);
        }

        private void UpdateEntityNameFromDisplayParameter(IXmlEntry channel)
        {
            // SingleOrDefault throws if the channel has more than one DisplayName parameter; a
            // missing or blank one keeps the current name.
            var displayName = channel.GetParameters("DisplayName").SingleOrDefault();
            if (displayName != null && !string.IsNullOrWhiteSpace(displayName.Value))
            {
                channel.SetElementValue("EntityName", displayName.Value);
            }
        }

        private IPackageChannelModel GetPackageChannelModel(IXmlEntry importedEntity, Entries entries)
        {
            var device = GetPackageDeviceModel(importedEntity, entries);
            // Only the factory is null-checked; the device model passed to it may be null when the
            // parent device was not found.
            return packageService?.Invoke(device).GetSubdevice().GetChannel(importedEntity).GetModel<IPackageChannelModel>();
        }

        private IPackageDataPointModel GetPackageDataPointModel(IXmlEntry importedEntity, Entries entries)
        {
            var device = GetPackageDeviceModel(importedEntity, entries);
            // The data point's parent channel is found by its id and passed down, so the package
            // lookup runs through device, subdevice, channel and data point.
            var channel = entries.GetById(importedEntity?.GetParentId(QualifiedName.Channels)) as IXmlEntry;
            return packageService?.Invoke(device).GetSubdevice().GetChannel(channel).GetDataPoint(importedEntity).GetModel<IPackageDataPointModel>();
        }

        private void FixLogicNodeReferences(IList<IXmlEntry> entries)
        {
            foreach (var logicNode in entries.Where(e => e.CollectionMatches(QualifiedName.LogicNodes)))
            {
                foreach (var reference in logicNode.GetDataPointParameters())
                {
                    var entityIdAttribute = reference.Attribute("EntityId");
                    // References that some entry's file name contains are skipped, so only
                    // references to entities absent from the import are rewritten.
                    if (entityIdAttribute == null || !entries.All(e => !e.FileName.Contains(entityIdAttribute.Value))) continue;
                    // The part after the last '$' is dropped and a single entry is looked up by
                    // the remaining prefix. If no '$' exists, the reference is cleared.
                    var index = entityIdAttribute.Value.LastIndexOf('$');
                    if (index < 0)
                    {
                        entityIdAttribute.Value = string.Empty;
                        continue;
                    }
                    var extendedIdentityName = entityIdAttribute.Value.Substring(0, index);
                    // The prefix is matched as a substring of file names; zero or several matches
                    // clear the reference.
                    var matchEntries = entries.Where(entry => entry.FileName.Contains(extendedIdentityName)).ToArray();
                    if (matchEntries.Length == 1)
                    {
                        // Position of the converted Projects name in the single matching file
                        // name.
                        index = matchEntries.First().FileName.IndexOf(new QualifiedNameConverter().ConvertToString(QualifiedName.Projects) ?? string.Empty, StringComparison.Ordinal);
                        // Takes from one character before that name up to four characters before
                        // the end. In a 30-character file name with the name at index 2, the
                        // length is 30 - 5 = 25, giving characters 1 to 25 and cutting a
                        // four-character extension such as ".xml".
                        entityIdAttribute.Value = matchEntries.First().FileName.Substring(Math.Max(0, index - 1), matchEntries.First().FileName.Length - (index + 3));
                    }
                    else
                    {
                        entityIdAttribute.Value = string.Empty;
                    }
                }
            }
        }

        private void FixFunctionalChannelReferences(IList<IXmlEntry> entries)
        {
            foreach (var functionalChannel in entries.Where(e => e.CollectionMatches(QualifiedName.Channels)))
            {
                // The nodes are copied into a list before the loop because Remove detaches them
                // from the tree being enumerated.
                foreach (var dataPointElement in functionalChannel.GetNodes("SceneDataPoint").Concat(functionalChannel.GetNodes("DataPoint")).ToList())
                {
                    var entityIdAttribute = dataPointElement.Attribute("EntityId");
                    // As with logic nodes, a node is removed only when no imported file name
                    // contains its EntityId.
                    if (entityIdAttribute == null || !entries.All(e => !e.FileName.Contains(entityIdAttribute.Value))) continue;
                    dataPointElement.Remove();
                }
            }
        }

        /// <summary>
        /// Two-level index from collection name to key to entry, plus a table from package id to
        /// firmware model.
        /// </summary>
        private class Entries : IEnumerable<IDictionary<string, IEntry>>
        {
            private readonly IDictionary<string, IDictionary<string, IEntry>> entries = new Dictionary<string, IDictionary<string, IEntry>>();
            private readonly IDictionary<string, IPackageDeviceModel> firmwares = new Dictionary<string, IPackageDeviceModel>();

            public IDictionary<string, IEntry> this[string collection]
            {
                get
                {
                    // An unknown collection yields null rather than throwing, and the update
                    // checks for it.
                    if (!entries.ContainsKey(collection)) return null;
                    return entries[collection];
                }
            }

            /// <summary>
            /// The inner dictionary is created on first use; null keys are ignored and the first
            /// entry for a key wins.
            /// </summary>
            public void AddEntry(IEntry entry, string key = null)
            {
                if (!entries.ContainsKey(entry.Collection))
                {
                    entries.Add(entry.Collection, new Dictionary<string, IEntry>());
                }
                var entryKey = key ?? entry.GetEntityId();
                if (entryKey != null && !entries[entry.Collection].ContainsKey(entryKey))
                {
                    entries[entry.Collection].Add(entryKey, entry);
                }
            }

            public void AddFirmware(IPackageDeviceModel firmware)
            {
                // The first firmware for a package id is kept and later duplicates are ignored.
                if (!firmwares.ContainsKey(firmware.PackageId))
                {
                    firmwares.Add(firmware.PackageId, firmware);
                }
            }

            public IEnumerator<IDictionary<string, IEntry>> GetEnumerator()
            {
                return entries.Values.GetEnumerator();
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }

            public IPackageDeviceModel GetFirmware(string packageId)
            {
                IPackageDeviceModel firmware = null;
                if (firmwares.ContainsKey(packageId))
                {
                    firmware = firmwares[packageId];
                }
                return firmware;
            }

            /// <summary>
            /// Searches the collections in dictionary order and returns the first entry with the
            /// key, so equal ids in different collections resolve to whichever is found first;
            /// firmware entries keyed by package id can also be returned.
            /// </summary>
            public IEntry GetById(string key)
            {
                if (key != null)
                {
                    foreach (var collection in entries.Keys)
                    {
                        if (entries[collection].ContainsKey(key))
                        {
                            return entries[collection][key];
                        }
                    }
                }
                return null;
            }
        }
    }
}
