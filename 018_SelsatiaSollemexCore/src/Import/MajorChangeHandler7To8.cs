/*
 * Upgrades an imported project's XML entries by recomputing two derived values: each device
 * datapoint's Index and each channel's UiSortIndex, both looked up in the package model of the
 * owning physical device. Execute first sorts all entries into one SortedEntries pass, which
 * records devices with their package ids, components and channels with their TypeUrn, datapoints
 * with their device and channel path prefixes, and firmware binaries keyed by package id. Entries
 * are linked only through the folder prefixes of their file names, which the regexes below cut out
 * and compare as plain strings. A package model comes from the project's own firmware entries
 * first and from the local package collection otherwise. Both passes write straight into the
 * entries' XElement content, and a missing device, channel or package in the datapoint pass aborts
 * the import with an exception.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Core.Interfaces.Import.Tools;
using Selsatia.Sollemex.Universal.Exceptions;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Core.Import
{
    /// <summary>
    /// Handler for project version 7 to 8 MajorChanges.
    /// </summary>
    public class MajorChangeHandler7To8 : IMajorChangeHandler
    {
        /// <summary>
        /// One path segment: a literal '$' followed by a GUID in 8-4-4-4-12 hex form, either letter
        /// case.
        /// </summary>
        private static readonly string GuidFileExpression = @"\$[A-Fa-f0-9]{8}(?:-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}";
        /// <summary>
        /// Prefix of any entry name up to its device folder; it matches the stripped file name of
        /// the device's own entry, which is how children are tied to their device.
        /// </summary>
        private static readonly Regex DevicePathExpression = new Regex($@"^projects/{GuidFileExpression}/projectparts/{GuidFileExpression}/devices/{GuidFileExpression}");
        /// <summary>
        /// The alternation is tried left to right and the regex is not anchored at the end. The
        /// generic subcomponent alternative comes before the generic component one, so a generic
        /// subcomponent path matches up to the generic subcomponent folder.
        /// </summary>
        private static readonly Regex AllComponentPathsExpression = new Regex($@"^projects/{GuidFileExpression}/projectparts/{GuidFileExpression}/devices/{GuidFileExpression}/subdevices/{GuidFileExpression}(/components/{GuidFileExpression}|/genericcomponents/{GuidFileExpression}/genericsubcomponents/{GuidFileExpression}|/genericcomponents/{GuidFileExpression}){{1}}");
        /// <summary>
        /// When the optional group is tried, a generic subcomponent path first matches the plain
        /// generic component alternative, then fails on "/channels" and backtracks into the third
        /// alternative, so all three channel locations give the full prefix up to the channel
        /// folder.
        /// </summary>
        private static readonly Regex ChannelPathsExpression = new Regex($@"^projects/{GuidFileExpression}/projectparts/{GuidFileExpression}/devices/{GuidFileExpression}/subdevices/{GuidFileExpression}(/components/{GuidFileExpression}|/genericcomponents/{GuidFileExpression}|/genericcomponents/{GuidFileExpression}/genericsubcomponents/{GuidFileExpression})?/channels/{GuidFileExpression}");
        /// <summary>
        /// Only channels directly under a sub-device match, because "/channels" must follow the
        /// sub-device segment at once; channels under any component have another folder there.
        /// </summary>
        private static readonly Regex SubDeviceChannelsPathExpression = new Regex($@"^projects/{GuidFileExpression}/projectparts/{GuidFileExpression}/devices/{GuidFileExpression}/subdevices/{GuidFileExpression}/channels");
        /// <summary>
        /// Same idea for the three component kinds: each pattern requires "/channels" directly
        /// after its own folder, so a generic subcomponent channel does not match the generic
        /// component pattern.
        /// </summary>
        private static readonly Regex AlarmComponentChannelPathsExpression = new Regex($@"^projects/{GuidFileExpression}/projectparts/{GuidFileExpression}/devices/{GuidFileExpression}/subdevices/{GuidFileExpression}/components/{GuidFileExpression}/channels");
        private static readonly Regex GenericComponentChannelPathsExpression = new Regex($@"^projects/{GuidFileExpression}/projectparts/{GuidFileExpression}/devices/{GuidFileExpression}/subdevices/{GuidFileExpression}/genericcomponents/{GuidFileExpression}/channels");
        private static readonly Regex GenericSubComponentChannelPathsExpression = new Regex($@"^projects/{GuidFileExpression}/projectparts/{GuidFileExpression}/devices/{GuidFileExpression}/subdevices/{GuidFileExpression}/genericcomponents/{GuidFileExpression}/genericsubcomponents/{GuidFileExpression}/channels");
        /// <summary>
        /// Matches the literal text "-{0}" in a datapoint name template.
        /// </summary>
        private static readonly Regex TemplateExpression = new Regex(@"-\{0\}");
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MajorChangeHandler7To8));

        /// <summary>
        /// Called anew for every read, wrapping the entry's live XElement, so values written
        /// earlier into that element are visible to later reads.
        /// </summary>
        private readonly Func<XElement, IXmlInterpreter> xmlInterpreterCreator;
        private readonly IMajorChangeHandlerFirmwareService firmwareService;
        private readonly ILocalDevicePackageCollection localDevicePackageCollection;
        private readonly IPackageVariableResolver packageVariableResolver;

        /// <summary>
        /// Handler for project version 7 to 8 MajorChanges.
        /// </summary>
        /// <param name="xmlInterpreterCreator">Reusable xml interpreter creator.</param>
        /// <param name="firmwareService">Firmware service.</param>
        /// <param name="localDevicePackageCollection">Local firmwares storage</param>
        /// <param name="packageVariableResolver">Package variable resolver.</param>
        public MajorChangeHandler7To8(Func<XElement, IXmlInterpreter> xmlInterpreterCreator, IMajorChangeHandlerFirmwareService firmwareService, ILocalDevicePackageCollection localDevicePackageCollection, IPackageVariableResolver packageVariableResolver)
        {
            this.xmlInterpreterCreator = xmlInterpreterCreator;
            this.firmwareService = firmwareService;
            this.localDevicePackageCollection = localDevicePackageCollection;
            this.packageVariableResolver = packageVariableResolver;
        }

        /// <summary>
        /// Executes the major change handling steps in order to fit to the current state.
        /// </summary>
        /// <param name="entries">Project entries.</param>
        /// <param name="newProjectId">The new project id when available.</param>
        /// <returns>Result object.</returns>
        public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
        {
            // Both passes below read only these grouped results, never the raw entry list.
            var sortedEntries = SortEntries(entries);
            UpdateDeviceDatapointsIndex(sortedEntries);
            UpdateChannelsUiSortIndex(sortedEntries);

            // The only return path; any failure leaves through an exception instead of a result
            // status.
            return new MajorChangeResult
            {
                Status = MajorChangeResultStatus.SuccessPartial,
                Message = string.Empty
            };
        }

        private PackageResult GetPhysicalDevicePackageId(IXmlEntry entry)
        {
            // Strips the ".xml" suffix so that, for example, ".../devices/$<guid>.xml" becomes the
            // same prefix DevicePathExpression cuts from the device's child entries; names shorter
            // than four characters make Substring throw.
            var filePath = entry.FileName.Substring(0, entry.FileName.Length - ".xml".Length);
            var packageId = firmwareService.ReadPackageId(entry, "10");
            return new PackageResult
            {
                FilePath = filePath,
                PackageId = packageId,
                Entry = entry
            };
        }

        /// <summary>
        /// One pass over the entries; XML entries of any other collection are ignored, and binary
        /// entries are read only for firmwares.
        /// </summary>
        private SortedEntries SortEntries(IList<IEntry> entries)
        {
            var result = new SortedEntries();
            foreach (var xmlEntry in entries.OfType<IXmlEntry>())
            {
                // String.Equals here is ordinal and case-sensitive, so the collection name must
                // match the constant exactly.
                if (xmlEntry.Collection.Equals(ProjectCollection.Devices))
                {
                    result.DevicePackageIds.Add(GetPhysicalDevicePackageId(xmlEntry));
                }
                else if (xmlEntry.Collection.Equals(ProjectCollection.Components) ||
                         xmlEntry.Collection.Equals(ProjectCollection.GenericComponents) ||
                         xmlEntry.Collection.Equals(ProjectCollection.GenericSubComponents))
                {
                    result.DeviceComponents.Add(GetDeviceComponent(xmlEntry));
                }
                else if (xmlEntry.Collection.Equals(ProjectCollection.Channels))
                {
                    result.DeviceChannels.Add(GetDeviceChannel(xmlEntry));
                }
                else if (xmlEntry.Collection.Equals(ProjectCollection.DeviceDatapoints))
                {
                    result.DeviceDatapoints.Add(GetDeviceDatapoint(xmlEntry));
                }
            }

            foreach (var binEntry in entries.OfType<IBinEntry>())
            {
                // Firmware binaries are kept only when both the collection and the file name say
                // "firmwares".
                if (binEntry.Collection.Equals("firmwares") && binEntry.FileName.Contains("firmwares"))
                {
                    var firmware = firmwareService.LoadFirmwareFromBinEntry(binEntry);
                    // Dictionary.Add throws ArgumentException when two firmware entries share a
                    // package id.
                    result.Firmwares.Add(firmware.PackageId, firmware);
                }
            }

            return result;
        }

        private ComponentResult GetDeviceComponent(IXmlEntry entry)
        {
            // Prefix up to the component's own folder; null when the name fits none of the
            // component layouts.
            var filePath = AllComponentPathsExpression
                .Matches(entry.FileName)
                .OfType<Match>()
                .FirstOrDefault()
                ?.Value;

            var xmlInterpreter = xmlInterpreterCreator(entry.Content);
            var typeUrn = xmlInterpreter.GetNodeValue("TypeUrn");

            return new ComponentResult
            {
                FilePath = filePath,
                TypeUrn = typeUrn,
                Collection = entry.Collection
            };
        }

        private ChannelResult GetDeviceChannel(IXmlEntry entry)
        {
            // Ends at the channel folder, so it equals the channel prefix that
            // GetDeviceChannel-style matching cuts from any datapoint stored below that channel.
            var filePath = ChannelPathsExpression
                .Matches(entry.FileName)
                .OfType<Match>()
                .FirstOrDefault()
                ?.Value;

            var xmlInterpreter = xmlInterpreterCreator(entry.Content);
            var typeUrn = xmlInterpreter.GetNodeValue("ChannelTypeUrn");

            return new ChannelResult
            {
                FilePath = filePath,
                TypeUrn = typeUrn,
                ChannelEntry = entry
            };
        }

        private DatapointResult GetDeviceDatapoint(IXmlEntry entry)
        {
            // A datapoint's name carries both its device and its channel folder; the two prefixes
            // are later compared against device and channel entries. Either is null when the name
            // does not fit.
            var devicePath = DevicePathExpression
                .Matches(entry.FileName)
                .OfType<Match>()
                .FirstOrDefault()
                ?.Value;

            var channelPath = ChannelPathsExpression
                .Matches(entry.FileName)
                .OfType<Match>()
                .FirstOrDefault()
                ?.Value;

            return new DatapointResult
            {
                DevicePath = devicePath,
                ChannelPath = channelPath,
                DatapointEntry = entry
            };
        }

        private void UpdateDeviceDatapointsIndex(SortedEntries sortedEntries)
        {
            foreach (var datapointResult in sortedEntries.DeviceDatapoints)
            {
                // Takes the first device entry whose stripped name equals the datapoint's device
                // prefix.
                var devicePackageResult = sortedEntries.DevicePackageIds.FirstOrDefault(pack => pack.FilePath.Equals(datapointResult.DevicePath));
                var devicePackageId = devicePackageResult?.PackageId;

                if (string.IsNullOrEmpty(devicePackageId))
                {
                    Log.Error($"Physical device with path {datapointResult.DevicePath} was not found in the project. Import was aborted.");
                    throw new ArgumentException("Physical device is not part of the project.");
                }

                var channelResult = sortedEntries.DeviceChannels.FirstOrDefault(ch => ch.FilePath.Equals(datapointResult.ChannelPath));

                // Aborts both when no channel entry has the datapoint's channel prefix and when
                // that channel has an empty TypeUrn.
                if (string.IsNullOrEmpty(channelResult?.TypeUrn))
                {
                    Log.Error($"Device channel with path {datapointResult.ChannelPath} was not found in the project. Import was aborted.");
                    throw new ArgumentException("Device channel is not part of the project.");
                }

                // Project firmware wins; the local package collection is the fallback.
                var package = FindPackage(sortedEntries.Firmwares, devicePackageId);

                if (package == null)
                {
                    Log.Error($"Firmware {devicePackageId} was not found in the project. Import was aborted.");
                    // The exception carries the firmware version, entity name and device type read
                    // from the device entry, so the missing catalog item can be named.
                    var xmlEntry = devicePackageResult?.Entry;
                    throw new MissingDeviceCatalogItemException(
                        xmlEntry?.GetElementValue<string>("FirmwareVersion"),
                        xmlEntry?.GetElementValue<string>("EntityName"),
                        xmlEntry?.GetElementValue<string>("DeviceType"));
                }

                // Only reached once device, channel and package are all known; a datapoint that
                // cannot be located inside the package still gets Index -1 rather than an error.
                UpdateDeviceDatapointIndex(package, channelResult, datapointResult.DatapointEntry);
            }
        }

        private void UpdateChannelsUiSortIndex(SortedEntries sortedEntries)
        {
            // Direct sub-device channels and component channels are disjoint sets, since a channel
            // path cannot match both SubDeviceChannelsPathExpression and
            // AllComponentPathsExpression.
            UpdateDeviceChannels(sortedEntries);
            UpdateComponentChannels(sortedEntries);
        }

        private void UpdateDeviceChannels(SortedEntries sortedEntries)
        {
            // Channels are pooled per package id, so channels of several devices sharing one
            // package are handled as one list.
            var devices = SortChannelsByDevice(sortedEntries);

            foreach (var device in devices)
            {
                var firmware = FindPackage(sortedEntries.Firmwares, device.Key);

                foreach (var subDevice in firmware.SubDevices)
                {
                    // The same pooled channel list is offered to every sub-device of the package;
                    // when several sub-devices hold a channel type, the last one processed sets
                    // the value.
                    UpdateChannelUiIndex(true, device.Value.ToArray(), subDevice.Channels.ToArray());
                }
            }
        }

        private void UpdateComponentChannels(SortedEntries sortedEntries)
        {
            var channelsByComponent = SortChannelsByComponent(sortedEntries);

            foreach (var device in channelsByComponent)
            {
                // The device prefix of the component's path leads, through the device entries, to
                // the package id.
                var packagePath = DevicePathExpression.Match(device.Key.FilePath).Value;
                var packageId = sortedEntries.DevicePackageIds.FirstOrDefault(pr => pr.FilePath.Equals(packagePath))?.PackageId;
                var firmware = FindPackage(sortedEntries.Firmwares, packageId);
                foreach (var subDevice in firmware.SubDevices)
                {
                    // Each of the three methods returns at once unless the component's collection
                    // is its own, so exactly one of them acts per component.
                    UpdateAlarmComponentChannels(subDevice, device.Key, device.Value.ToArray());
                    UpdateGenericComponentChannels(subDevice, device.Key, device.Value.ToArray());
                    UpdateGenericSubComponentChannels(subDevice, device.Key, device.Value.ToArray());
                }
            }
        }

        /// <summary>
        /// Alarm component channels keep the project's ObjectId where it is a positive number, like
        /// direct sub-device channels.
        /// </summary>
        private void UpdateAlarmComponentChannels(IPackageSubDeviceModel packageSubDevice, ComponentResult component, params ChannelResult[] channels)
        {
            if (component.Collection != ProjectCollection.Components)
            {
                // Only alarm components are searched for channels
                return;
            }

            // Every alarm component of that TypeUrn is applied in turn; later matches overwrite
            // earlier values.
            var selectedComponents = packageSubDevice.AlarmComponents.Where(ac => ac.TypeUrn.Equals(component.TypeUrn));
            foreach (var alarmComponent in selectedComponents)
            {
                UpdateChannelUiIndex(true, channels, alarmComponent.Channels.ToArray());
            }
        }
        private void UpdateGenericComponentChannels(IPackageSubDeviceModel packageSubDevice, ComponentResult component, params ChannelResult[] channels)
        {
            if (component.Collection != ProjectCollection.GenericComponents)
            {
                // Only generic components are searched for channels
                return;
            }

            // Generic component channels are numbered purely by position in the package, ignoring
            // any ObjectId.
            var selectedComponents = packageSubDevice.Components.Where(gc => gc.TypeUrn.Equals(component.TypeUrn));

            foreach (var genericComponent in selectedComponents)
            {
                UpdateChannelUiIndex(false, channels, genericComponent.Channels.ToArray());
            }
        }

        private void UpdateGenericSubComponentChannels(IPackageSubDeviceModel packageSubDevice, ComponentResult component, params ChannelResult[] channels)
        {
            if (component.Collection != ProjectCollection.GenericSubComponents)
            {
                // Only generic subcomponents are searched for channels
                return;
            }

            // Subcomponents are searched under every package component, not only under the one
            // matching the parent generic component.
            foreach (var packageComponent in packageSubDevice.Components)
            {
                var selectedSubComponents = packageComponent.SubComponents.Where(gsc => gsc.TypeUrn.Equals(component.TypeUrn));

                foreach (var genericSubComponent in selectedSubComponents)
                {
                    UpdateChannelUiIndex(false, channels, genericSubComponent.Channels.ToArray());
                }
            }
        }

        /// <summary>
        /// Numbers project channels by the order of the package's channels. The offset is the
        /// 1-based position of the package channel plus one extra step per matched project channel
        /// when that package channel has Count above 1. Example with useObjectId false: package
        /// channels A(Count 1), B(Count 3), C; two project B channels get 2 and 3, offset ends at
        /// 4, and C gets 5. With useObjectId true the project channel's ObjectId is used first,
        /// then the package's, then the offset.
        /// </summary>
        private void UpdateChannelUiIndex(bool useObjectId, ChannelResult[] channels, params IPackageChannelModel[] packageChannels)
        {
            var channelOffset = 0;

            foreach (var packageChannel in packageChannels)
            {
                channelOffset++;

                foreach (var channel in channels.ToArray()) // Avoid editing the same instance during enumeration
                {
                    if (!channel.TypeUrn.Equals(packageChannel.TypeUrn))
                    {
                        continue;
                    }

                    // ObjectId is read from the project channel's own XML, not from the package
                    // model.
                    var objectIdValue = xmlInterpreterCreator(channel.ChannelEntry.Content).GetNodeValue("ObjectId");

                    int newObjectId;
                    if (useObjectId)
                    {
                        // A missing or non-numeric ObjectId, parsed with the invariant culture,
                        // falls back to the package channel's ObjectId.
                        if (!int.TryParse(objectIdValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out newObjectId))
                        {
                            newObjectId = packageChannel.ObjectId;
                        }

                        // Zero or negative ids, for example "0" in the project and 0 in the
                        // package, fall back to the positional offset.
                        if (newObjectId <= 0)
                        {
                            newObjectId = channelOffset;
                        }
                    }
                    else
                    {
                        newObjectId = channelOffset;
                    }

                    // Only multi-instance package channels advance the offset per matched project
                    // channel, so instances of one type get consecutive positions.
                    channelOffset += packageChannel.Count > 1 ? 1 : 0;
                    // Overwrites or adds UiSortIndex in the configuration namespace, formatted
                    // with the invariant culture.
                    channel.ChannelEntry.Content.SetElementValue(XmlNamespace.Configuration + "UiSortIndex", newObjectId.ToString(CultureInfo.InvariantCulture));
                }
            }
        }

        /// <summary>
        /// ComponentResult has no equality override, so keys compare by reference; grouping works
        /// because FirstOrDefault hands back the same instance from DeviceComponents each time.
        /// </summary>
        private IDictionary<ComponentResult, IList<ChannelResult>> SortChannelsByComponent(SortedEntries sortedEntries)
        {
            IDictionary<ComponentResult, IList<ChannelResult>> result = new Dictionary<ComponentResult, IList<ChannelResult>>();
            foreach (var channel in sortedEntries.DeviceChannels)
            {
                // Channels directly under a sub-device have no component folder and are left to
                // SortChannelsByDevice.
                if (!AllComponentPathsExpression.IsMatch(channel.FilePath))
                {
                    continue;
                }

                var componentPath = AllComponentPathsExpression.Match(channel.FilePath).Value;
                var component = sortedEntries.DeviceComponents.FirstOrDefault(dc => dc.FilePath.Equals(componentPath));

                // A channel whose component entry is absent from the project is skipped without
                // error.
                if (component == null)
                {
                    continue;
                }

                if (!result.ContainsKey(component))
                {
                    result.Add(component, new List<ChannelResult>());
                }

                result[component].Add(channel);
            }

            return result;
        }

        /// <summary>
        /// Groups only the direct sub-device channels, keyed by the package id of the device owning
        /// them.
        /// </summary>
        private IDictionary<string, IList<ChannelResult>> SortChannelsByDevice(SortedEntries sortedEntries)
        {
            IDictionary<string, IList<ChannelResult>> result = new Dictionary<string, IList<ChannelResult>>();
            foreach (var channel in sortedEntries.DeviceChannels)
            {
                if (!SubDeviceChannelsPathExpression.IsMatch(channel.FilePath))
                {
                    continue;
                }

                var devicePath = DevicePathExpression.Match(channel.FilePath).Value;
                var devicePackageId = sortedEntries.DevicePackageIds.FirstOrDefault(dpi => dpi.FilePath.Equals(devicePath))?.PackageId;

                // Channels whose device entry or package id cannot be found are skipped here,
                // unlike the datapoint pass, which throws.
                if (string.IsNullOrEmpty(devicePackageId))
                {
                    continue;
                }

                if (!result.ContainsKey(devicePackageId))
                {
                    result.Add(devicePackageId, new List<ChannelResult>());
                }

                result[devicePackageId].Add(channel);
            }

            return result;
        }

        /// <summary>
        /// Project firmware entries take precedence over the local package collection.
        /// </summary>
        private IPackageDeviceModel FindPackage(IDictionary<string, IPackageDeviceModel> projectFirmwares, string packageId)
        {
            return !projectFirmwares.ContainsKey(packageId) ? localDevicePackageCollection[packageId] : projectFirmwares[packageId];
        }

        private void UpdateDeviceDatapointIndex(IPackageDeviceModel firmware, ChannelResult parentChannel, IXmlEntry entry)
        {
            // Stays -1 when the channel or the datapoint cannot be found in the package, and -1 is
            // what gets written.
            var datapointModelIndex = -1;
            var datapointTypeUrn = xmlInterpreterCreator(entry.Content).GetNodeValue("DataPointTypeUrn");
            var datapointName = xmlInterpreterCreator(entry.Content).GetNodeValue("LogicalName");

            var channel = FindChannel(firmware, parentChannel);
            if (channel != null)
            {
                datapointModelIndex = FindDatapoint(channel, datapointTypeUrn, datapointName)?.Index ?? -1;
            }

            // Writes the result into the datapoint entry's Index element in the configuration
            // namespace.
            entry.Content.SetElementValue(XmlNamespace.Configuration + "Index", datapointModelIndex.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Picks where to look from the channel's path shape: directly in the sub-device, or in its
        /// alarm components, generic components or generic subcomponents, matching by channel
        /// TypeUrn.
        /// </summary>
        private IPackageChannelModel FindChannel(IPackageDeviceModel firmware, ChannelResult channel)
        {
            foreach (var subDevice in firmware.SubDevices)
            {
                if (SubDeviceChannelsPathExpression.IsMatch(channel.FilePath))
                {
                    // For a direct sub-device channel the first sub-device alone gives the answer,
                    // even when it holds no such channel.
                    return subDevice.Channels.FirstOrDefault(ch => ch.TypeUrn.Equals(channel.TypeUrn));
                }

                if (AlarmComponentChannelPathsExpression.IsMatch(channel.FilePath))
                {
                    foreach (var alarmComponent in subDevice.AlarmComponents)
                    {
                        var alarmComponentChannel = alarmComponent.Channels.FirstOrDefault(ch => ch.TypeUrn.Equals(channel.TypeUrn));
                        if (alarmComponentChannel != null)
                        {
                            return alarmComponentChannel;
                        }
                    }

                    // Component searches move on to the next sub-device when this one yields
                    // nothing.
                    continue;
                }

                if (GenericComponentChannelPathsExpression.IsMatch(channel.FilePath))
                {
                    foreach (var component in subDevice.Components)
                    {
                        var componentChannel = component.Channels.FirstOrDefault(ch => ch.TypeUrn.Equals(channel.TypeUrn));
                        if (componentChannel != null)
                        {
                            return componentChannel;
                        }
                    }

                    continue;
                }

                if (GenericSubComponentChannelPathsExpression.IsMatch(channel.FilePath))
                {
                    foreach (var component in subDevice.Components)
                    {
                        foreach (var subComponent in component.SubComponents)
                        {
                            var subComponentChannel = subComponent.Channels.FirstOrDefault(ch => ch.TypeUrn.Equals(channel.TypeUrn));
                            if (subComponentChannel != null)
                            {
                                return subComponentChannel;
                            }
                        }
                    }
                }
            }

            // Reached when no sub-device holds the channel type or the path fits none of the four
            // shapes; null is returned.
            Log.Error($"Channel {channel.TypeUrn} was not found in firmware {firmware.PackageId}.");
            return default;
        }

        /// <summary>
        /// Finds the first package datapoint of the given type whose name template fits the
        /// project's logical name, trying a "-{0}" template, an exact name and then variable
        /// template expansion.
        /// </summary>
        private IPackageDataPointModel FindDatapoint(IPackageChannelModel channel, string typeUrn, string logicalName)
        {
            foreach (var packageDatapoint in channel.DataPoints)
            {
                if (!packageDatapoint.TypeUrn.Equals(typeUrn))
                {
                    continue;
                }

                // Uses the template, then the plain name, then an empty string, so later calls
                // never see null.
                var logicalNameTemplate = packageDatapoint.LogicalNameTemplate ?? packageDatapoint.Name ?? string.Empty;

                if (!string.IsNullOrEmpty(logicalNameTemplate) && TemplateExpression.IsMatch(logicalNameTemplate))
                {
                    // Removes every "-{0}" occurrence: "Level-{0}" becomes "Level", and only the
                    // logical name "Level" matches.
                    var temp = logicalNameTemplate.Replace(TemplateExpression.Match(logicalNameTemplate).Value, string.Empty);
                    // A "-{0}" template that does not fit skips this datapoint outright; the exact
                    // and variable checks below are not tried for it.
                    if (string.IsNullOrEmpty(temp) || !temp.Equals(logicalName))
                    {
                        continue;
                    }

                    return packageDatapoint;
                }

                if (logicalNameTemplate.Equals(logicalName))
                {
                    return packageDatapoint;
                }

                // The resolver's candidates for this name and template are compared with the
                // logical name; any exact hit selects the datapoint.
                if (packageVariableResolver.FindVariableTemplates(logicalName, new[] { logicalNameTemplate }).Any(logicalName.Equals))
                {
                    return packageDatapoint;
                }
            }

            // Logged and null returned; the caller then writes Index -1.
            Log.Error($"Datapoint {typeUrn} was not found for channel {channel.TypeUrn} in firmware {channel.PackageId}.");
            return default;
        }

        /// <summary>
        /// Collection names compared by ordinal equality against entry collections.
        /// </summary>
        private struct ProjectCollection
        {
            public const string Firmwares = "firmwares";
            public const string Devices = "devices";
            public const string Components = "components";
            public const string GenericComponents = "genericcomponents";
            public const string GenericSubComponents = "genericsubcomponents";
            public const string Channels = "channels";
            public const string DeviceDatapoints = "devicedatapoints";
        }

        /// <summary>
        /// Results of one SortEntries pass; all lists keep entry order and are only read after
        /// sorting.
        /// </summary>
        private class SortedEntries
        {
            public IDictionary<string, IPackageDeviceModel> Firmwares { get; } = new Dictionary<string, IPackageDeviceModel>();

            public IList<PackageResult> DevicePackageIds { get; } = new List<PackageResult>();

            public IList<ComponentResult> DeviceComponents { get; } = new List<ComponentResult>();

            public IList<ChannelResult> DeviceChannels { get; } = new List<ChannelResult>();

            public IList<DatapointResult> DeviceDatapoints { get; } = new List<DatapointResult>();
        }

        /// <summary>
        /// A device entry with its stripped path and package id; the entry is kept for error
        /// details.
        /// </summary>
        private class PackageResult
        {
            public string FilePath { get; set; }

            public string PackageId { get; set; }

            public IXmlEntry Entry { get; set; }
        }

        /// <summary>
        /// A component entry's path prefix and type; Collection decides which package component
        /// kind it is matched against.
        /// </summary>
        private class ComponentResult
        {
            public string FilePath { get; set; }

            public string TypeUrn { get; set; }

            public string Collection { get; set; }
        }

        /// <summary>
        /// A channel entry's path prefix and type; ChannelEntry is the live entry that receives
        /// UiSortIndex.
        /// </summary>
        private class ChannelResult
        {
            public string FilePath { get; set; }

            public string TypeUrn { get; set; }

            public IXmlEntry ChannelEntry { get; set; }
        }

        /// <summary>
        /// A datapoint entry with the device and channel prefixes used to find its package and
        /// parent channel.
        /// </summary>
        private class DatapointResult
        {
            public string DevicePath { get; set; }

            public string ChannelPath { get; set; }

            public IXmlEntry DatapointEntry { get; set; }
        }
    }
}
