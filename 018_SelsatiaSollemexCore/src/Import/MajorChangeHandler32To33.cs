/*
 * Upgrades a project's imported entries in place to the next major format by running four steps in
 * fixed order over one shared, mutable entry list. It enables project parts that match each
 * device's system type, and removes obsolete visueditor application entries. It enables the scene
 * and timer application settings when a KNX project part is enabled. It copies remote-access
 * values from the project metadata entry into a dedicated project-part entry and an
 * application-settings entry. The first non-success result stops the chain, and later steps see
 * the edits made by earlier ones. Entries are both removed from and added to the caller's list, so
 * that list must allow both.
 */
namespace Selsatia.Sollemex.Core.Import
{
    using Contracts;
    using Contracts.Import;
    using Interfaces.Import;
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using System.Xml.Linq;
    using Universal.Converter;
    using Universal.Extensions;
    using Universal.Infrastructure;
    using Universal.Logging;
    using Universal.Types;
    using CollectionType = Selsatia.Sollemex.Core.Contracts.Utilities.CollectionId;

    internal class MajorChangeHandler32To33 : IMajorChangeHandler
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MajorChangeHandler8To9));
        private readonly IXmlEntryFactory xmlEntryFactory;
        private const string SystemTypeKnx = "KNX";
        private const string ApplicationTypeTimer = "TimerSettings";
        private const string ApplicationTypeScenes = "ScenesSettings";
        /// <summary>
        /// Names of SystemTypeEnum members, read once; IsSystemTypeEnum compares against them
        /// ignoring case, so 'sda' and 'SDA' both match the Sda member.
        /// </summary>
        private static readonly string[] SystemTypeNames = Enum.GetNames(typeof(SystemTypeEnum));
        /// <summary>
        /// Entity names of the application settings that EnableScenesAndTimersWhenKnxIsActive
        /// switches on; they are compared exactly, case included.
        /// </summary>
        private readonly string[] enableAppSettings = new string[] { "ScenesSettings", "TimerSettings" };

        private readonly IEnumerable<IModuleMajorChangeHandler> moduleHandler32To33;
        /// <summary>
        /// Matches entries in the applications collection whose EntityName is exactly 'visueditor',
        /// case-sensitive; FixVisuEditorApplicationIssue drops every such entry.
        /// </summary>
        private static readonly Predicate<IXmlEntry> IsObsoleteVisuSetting = entry => entry.CollectionMatches(@"applications") && "visueditor".Equals(entry.GetElementValue<string>(@"EntityName"));

        public MajorChangeHandler32To33(IXmlEntryFactory xmlEntryFactory)
        {
            this.xmlEntryFactory = xmlEntryFactory;
        }

        /// <summary>
        /// Order matters: the KNX step reads Enabled flags that the first step may have just set,
        /// so running it earlier would leave scenes and timers off for a project whose KNX part was
        /// enabled only through device detection.
        /// </summary>
        public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
        {
            var enableSystemSettingsResult = EnableSystemSettingsForExistingDevices(entries);
            if (enableSystemSettingsResult != null && enableSystemSettingsResult.Status != MajorChangeResultStatus.Success)
            {
                return enableSystemSettingsResult;
            }

            var fixVisuEditorApplicationIssueResult = FixVisuEditorApplicationIssue(entries);
            if (fixVisuEditorApplicationIssueResult != null && fixVisuEditorApplicationIssueResult.Status != MajorChangeResultStatus.Success)
            {
                return fixVisuEditorApplicationIssueResult;
            }

            var enableScenesAndTimersWhenKnxIsActiveResult = EnableScenesAndTimersWhenKnxIsActive(entries);
            if (enableScenesAndTimersWhenKnxIsActiveResult != null && enableScenesAndTimersWhenKnxIsActiveResult.Status != MajorChangeResultStatus.Success)
            {
                return enableScenesAndTimersWhenKnxIsActiveResult;
            }

            // The last step returns null when it has nothing to report, and that null becomes a
            // success with an empty message.
            return TryMoveSdaActiveToSettings(entries, newProjectId) ?? new MajorChangeResult { Status = MajorChangeResultStatus.Success, Message = string.Empty };
        }

        /// <summary>
        /// Any exception becomes a Failed result carrying its message, but Enabled flags already
        /// set for earlier devices stay set.
        /// </summary>
        private IMajorChangeResult EnableSystemSettingsForExistingDevices(IList<IEntry> entries)
        {
            try
            {
                foreach (var deviceEntry in entries.OfType<IXmlEntry>().Where(xmlEntry => xmlEntry.CollectionMatches(CollectionType.Devices)))
                {
                    // A non-blank SystemType on the device wins even when it is not a
                    // SystemTypeEnum name; only a missing or blank value falls back to the
                    // sub-devices.
                    var deviceSystemType = EvaluateDeviceSystemType(deviceEntry) ?? EvaluateSubDeviceSystemType(deviceEntry, entries);
                    // With a null or unknown type nothing is enabled and an error is logged, and
                    // the loop moves on to the next device.
                    ActivateProjectPart(deviceSystemType, entries.OfType<IXmlEntry>().Where(xmlEntry => xmlEntry.CollectionMatches(CollectionType.ProjectParts)).ToArray());
                }

                return new MajorChangeResult { Status = MajorChangeResultStatus.Success, Message = string.Empty };
            }
            catch (Exception exception)
            {
                return new MajorChangeResult { Status = MajorChangeResultStatus.Failed, Message = exception.Message };
            }
        }

        private string EvaluateDeviceSystemType(IXmlEntry deviceEntry)
        {
            var systemType = deviceEntry.GetElementValue<string>(@"SystemType");

            // Whitespace-only values count as missing, so the caller falls back to the
            // sub-devices.
            if (systemType == null || string.IsNullOrWhiteSpace(systemType))
            {
                return null;
            }

            return systemType;
        }

        private string EvaluateSubDeviceSystemType(IXmlEntry deviceEntry, IList<IEntry> entries)
        {
            // A sub-device belongs to this device when its href starts with the device's href;
            // string.StartsWith(string) does a culture-sensitive, case-sensitive comparison.
            var devicePath = deviceEntry.GetHref();

            // Scans in list order and returns the first sub-device whose SystemType names a
            // SystemTypeEnum member; unlike the device's own value, unknown names are skipped
            // here.
            foreach (var subDevice in entries.OfType<IXmlEntry>().Where(xmlEntry => xmlEntry.CollectionMatches(CollectionType.SubDevices) && xmlEntry.GetHref().StartsWith(devicePath)).ToArray())
            {
                var systemType = subDevice.GetElementValue<string>(@"SystemType");
                if (systemType != null && IsSystemTypeEnum(systemType))
                {
                    return systemType;
                }
            }

            return null;
        }

        /// <summary>
        /// Enables at most one project part, the first whose SystemType equals the device type
        /// ignoring case, and sets every Enabled node of that part to 'true'. If the type is null,
        /// is not a SystemTypeEnum name, or matches no part, nothing changes and an error is
        /// logged.
        /// </summary>
        private void ActivateProjectPart(string systemType, IList<IXmlEntry> projectPartEntries)
        {
            if (IsSystemTypeEnum(systemType))
            {
                foreach (var projectPartEntry in projectPartEntries)
                {
                    var projectPartSystemType = projectPartEntry.GetElementValue<string>(@"SystemType");
                    // Both the part's SystemType and the device value are upper-cased, so the
                    // match ignores case just as IsSystemTypeEnum does.
                    if (systemType.ToUpper().Equals(projectPartSystemType?.ToUpper()))
                    {
                        // XmlConvert writes lowercase 'true', the same text
                        // EnableScenesAndTimersWhenKnxIsActive tests for after ToLower.
                        projectPartEntry.GetNodes(@"Enabled").ForEach(enabled => { enabled.Value = XmlConvert.ToString(true); });
                        return;
                    }
                }
            }

            Log.Error(@"Unable to find a ProjectPart for Device with SystemType " + systemType);
        }

        /// <summary>
        /// Null, empty and whitespace are rejected first; only member names are compared, not
        /// numeric values, so '1' never matches.
        /// </summary>
        private bool IsSystemTypeEnum(string value) => !string.IsNullOrWhiteSpace(value) && SystemTypeNames.Any(name => name.Equals(value, StringComparison.InvariantCultureIgnoreCase));

        private IMajorChangeResult FixVisuEditorApplicationIssue(IList<IEntry> entries)
        {
            try
            {
                // The matches are copied to an array first, so that removing them from the list
                // does not disturb the enumeration over it.
                var visuEntries = entries.OfType<IXmlEntry>().Where(entry => IsObsoleteVisuSetting(entry)).ToArray();

                if (visuEntries != null)
                {
                    foreach (var visuEntry in visuEntries)
                    {
                        entries.Remove(visuEntry);
                    }
                }

                return new MajorChangeResult { Status = MajorChangeResultStatus.Success, Message = string.Empty };
            }
            catch (Exception exception)
            {
                return new MajorChangeResult { Status = MajorChangeResultStatus.Failed, Message = exception.Message };
            }
        }

        /// <summary>
        /// Acts on each project part whose upper-cased SystemType is 'KNX' and whose Enabled reads
        /// 'true'. For every such part both application settings are enabled, so several enabled
        /// KNX parts just repeat the same writes.
        /// </summary>
        private IMajorChangeResult EnableScenesAndTimersWhenKnxIsActive(IList<IEntry> list)
        {
            try
            {
                foreach (var xmlEntry in list.OfType<IXmlEntry>().Where(xmlEntry => xmlEntry.CollectionMatches(CollectionType.ProjectParts)))
                {
                    var systemType = xmlEntry.GetElementValue<string>(@"SystemType");
                    if (SystemTypeKnx.Equals(systemType?.ToUpper()))
                    {
                        // Case is ignored, so 'True' passes, while '1' or a missing Enabled
                        // element counts as disabled.
                        var enabled = xmlEntry.GetElementValue<string>(@"Enabled")?.ToLower() ?? @"false";

                        if ("true".Equals(enabled))
                        {
                            this.enableAppSettings.ToList().ForEach(appSettings => EnableApplicationSetting(appSettings, list));
                        }
                    }
                }

                return new MajorChangeResult { Status = MajorChangeResultStatus.Success, Message = string.Empty };
            }
            catch (Exception exception)
            {
                return new MajorChangeResult { Status = MajorChangeResultStatus.Failed, Message = exception.Message };
            }
        }

        /// <summary>
        /// Sets Enabled to 'true' on every application-settings entry whose EntityName equals the
        /// given name exactly; nothing is created when no entry matches, so a project without a
        /// ScenesSettings entry still lacks one afterwards.
        /// </summary>
        private void EnableApplicationSetting(string projectSettingToBeEnabled, IList<IEntry> list)
        {
            if (projectSettingToBeEnabled is null)
            {
                return;
            }

            var searchString = projectSettingToBeEnabled;
            foreach (var xmlEntry in list.OfType<IXmlEntry>().Where(xmlEntry => xmlEntry.CollectionMatches(CollectionType.ApplicationSettings)))
            {
                var setting = xmlEntry.GetElementValue<string>(@"EntityName");
                if (searchString.Equals(setting))
                {
                    var enabledNodes = xmlEntry.GetNodes(@"Enabled");
                    enabledNodes.ForEach(enabled => { enabled.Value = XmlConvert.ToString(true); });
                }
            }
        }

        /// <summary>
        /// Uses the first project metadata entry, which may be null. An InvalidOperationException,
        /// such as SingleOrDefault raises when two SDA project parts or two
        /// SecureDeviceAccessSettings entries exist, becomes a Failed result naming the project;
        /// other exceptions reach the caller of Execute.
        /// </summary>
        private IMajorChangeResult TryMoveSdaActiveToSettings(IList<IEntry> entries, string newProjectId)
        {
            var projectEntry = entries.OfType<IXmlEntry>().FirstOrDefault(entry => entry.CollectionMatches(CollectionType.ProjectMetaData));

            try
            {
                return MoveSdaActiveToSettings(entries, projectEntry, newProjectId);
            }
            catch (InvalidOperationException)
            {
                return new MajorChangeResult
                {
                    Status = MajorChangeResultStatus.Failed,
                    Message = @"The project " + projectEntry?.GetElementValue<string>(@"EntityName") + @" contains multiple system or application settings."
                };
            }
        }

        /// <summary>
        /// Without a metadata entry every flag reads false and every string null, so nothing is
        /// moved. Both target entries are found or created only when IsRemoteAccessActive is true.
        /// </summary>
        private IMajorChangeResult MoveSdaActiveToSettings(IList<IEntry> entries, IXmlEntry projectEntry, string newProjectId)
        {
            var sdaSettings = new SettingsTransitionModel
            {
                IsRemoteAccessActive = projectEntry?.GetElementValue<bool>(@"IsRemoteAccessActive") ?? false,
                IsSdaActive = projectEntry?.GetElementValue<bool>(@"IsSdaActive") ?? false,
                SdaAutoConnect = projectEntry?.GetElementValue<bool>(@"SdaAutoConnect") ?? false,
                SdaShortConnectorId = projectEntry?.GetElementValue<string>(@"SdaShortConnectorId"),
                SdaAuthorizationKey = projectEntry?.GetElementValue<string>(@"SdaAuthorizationKey"),
                SdaAuthorizationKeyName = projectEntry?.GetElementValue<string>(@"SdaAuthorizationKeyName"),
                SdaDeviceName = projectEntry?.GetElementValue<string>(@"SdaDeviceName")
            };

            // System settings are written before application settings, so when the second step
            // fails the project part already holds the copied values.
            if (sdaSettings.IsRemoteAccessActive)
            {
                if (!SetSdaSystemSettings(entries, projectEntry, sdaSettings, newProjectId))
                {
                    return new MajorChangeResult { Status = MajorChangeResultStatus.Failed, Message = @"SDA SystemSettings where not found for " + projectEntry?.GetElementValue<string>(@"EntityName") + @"." };
                }

                if (!SetSdaApplicationSettings(entries, newProjectId))
                {
                    return new MajorChangeResult { Status = MajorChangeResultStatus.Failed, Message = @"SDA ApplicationSettings where not found for " + projectEntry?.GetElementValue<string>(@"EntityName") + @"." };
                }
            }

            return null;
        }

        /// <summary>
        /// Enabled mirrors IsRemoteAccessActive, which is always true on this path; the other
        /// values are copied as read, null strings included.
        /// </summary>
        private bool SetSdaSystemSettings(IList<IEntry> entries, IXmlEntry projectEntry, SettingsTransitionModel transitionModel, string newProjectId)
        {
            var sdaSettingsEntry = GetOrCreateSdaSettingsEntry(entries, projectEntry, newProjectId);
            if (sdaSettingsEntry != null)
            {
                sdaSettingsEntry.SetElementValue(@"Enabled", transitionModel.IsRemoteAccessActive);
                sdaSettingsEntry.SetElementValue(@"IsSdaActive", transitionModel.IsSdaActive);
                sdaSettingsEntry.SetElementValue(@"SdaAutoConnect", transitionModel.SdaAutoConnect);
                sdaSettingsEntry.SetElementValue(@"SdaShortConnectorId", transitionModel.SdaShortConnectorId);
                sdaSettingsEntry.SetElementValue(@"SdaAuthorizationKey", transitionModel.SdaAuthorizationKey);
                sdaSettingsEntry.SetElementValue(@"SdaAuthorizationKeyName", transitionModel.SdaAuthorizationKeyName);
                sdaSettingsEntry.SetElementValue(@"SdaDeviceName", transitionModel.SdaDeviceName);
                return true;
            }

            return false;
        }

        private bool SetSdaApplicationSettings(IList<IEntry> entries, string newProjectId)
        {
            var sdaApplicationEntry = GetOrCreateSdaApplicationEntry(entries, newProjectId);
            if (sdaApplicationEntry != null)
            {
                // Passes SetElementValues a single Enabled element in the configuration namespace
                // holding 'true' for the Value element.
                sdaApplicationEntry.SetElementValues(@"Value", new[] { new XElement(XmlNamespace.Configuration + @"Enabled", XmlConvert.ToString(true)) });
                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds the project part whose SystemType reads as SystemTypeEnum.Sda; when none exists,
        /// the factory's result is appended to the caller's list and returned.
        /// </summary>
        private IXmlEntry GetOrCreateSdaSettingsEntry(IList<IEntry> entries, IXmlEntry projectEntry, string newProjectId)
        {
            var sdaSettingsEntry = entries.OfType<IXmlEntry>()
                .Where(entry => entry.CollectionMatches(CollectionType.ProjectParts))
                .SingleOrDefault(entry => SystemTypeEnum.Sda.Equals(entry.GetElementValue<SystemTypeEnum>(@"SystemType")));

            if (sdaSettingsEntry == null)
            {
                sdaSettingsEntry = CreateSdaSettingsEntry(newProjectId);
                entries.Add(sdaSettingsEntry);
            }

            return sdaSettingsEntry;
        }

        /// <summary>
        /// Matching uses the same exact EntityName that CreateSdaApplicationSettingsEntry gives new
        /// entries, so a second run finds the entry it created instead of adding another.
        /// </summary>
        private IXmlEntry GetOrCreateSdaApplicationEntry(IList<IEntry> entries, string newProjectId)
        {
            var sdaApplicationSettingsEntry = entries.OfType<IXmlEntry>()
                .Where(entry => entry.CollectionMatches(CollectionType.ApplicationSettings))
                .SingleOrDefault(entry => @"SecureDeviceAccessSettings".Equals(entry.GetElementValue<string>(@"EntityName")));

            if (sdaApplicationSettingsEntry == null)
            {
                sdaApplicationSettingsEntry = CreateSdaApplicationSettingsEntry(newProjectId);
                entries.Add(sdaApplicationSettingsEntry);
            }

            return sdaApplicationSettingsEntry;
        }


        private IXmlEntry CreateSdaSettingsEntry(string newProjectId)
        {
            // The href is 'projects/$' plus the new project id, so the id 'P1' gives
            // 'projects/$P1'; if the factory returns null, no name is set.
            var result = xmlEntryFactory.CreateSdaSettingsXmlEntry(@"projects/$" + newProjectId, QualifiedName.ProjectParts, EntityType.SystemSettings);
            result?.SetElementValue(@"EntityName", @"Secure Device Access System Settings");
            return result;
        }

        private IXmlEntry CreateSdaApplicationSettingsEntry(string newProjectId)
        {
            var result = xmlEntryFactory.CreateApplicationSettingsXmlEntry(@"projects/$" + newProjectId, QualifiedName.ApplicationSettings, EntityType.ApplicationSettings);
            result?.SetElementValue(@"EntityName", @"SecureDeviceAccessSettings");
            return result;
        }

        /// <summary>
        /// Holds the remote-access values read from the metadata entry until SetSdaSystemSettings
        /// writes them to the project part.
        /// </summary>
        private class SettingsTransitionModel
        {
            public bool IsRemoteAccessActive { get; set; }
            public bool IsSdaActive { get; set; }
            public bool SdaAutoConnect { get; set; }
            public string SdaShortConnectorId { get; set; }
            public string SdaAuthorizationKey { get; set; }
            public string SdaAuthorizationKeyName { get; set; }
            public string SdaDeviceName { get; set; }
        }
    }
}
