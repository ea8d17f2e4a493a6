/*
 * Converts project settings and project parts for this data-model step. Execute sorts the XML
 * entries into projectsettings and projectparts groups. UpdateProjectSettings records which
 * applications are enabled and splits the functional channels settings into a timer entry and a
 * new scenes entry. UpdateProjectParts then renames each part to a system settings name and adds
 * an Enabled element derived from those recorded applications, so the settings pass must run
 * first. Unrecognised parts are logged and treated as KNX, and the result is success.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Import;
using Selsatia.Sollemex.Core.Interfaces.Import;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Logging;

using log4net;

namespace Selsatia.Sollemex.Core.Import
{
    public class MajorChangeHandler8To9 : IMajorChangeHandler
    {
        /// <summary>
        /// The functional channels settings identifier.
        /// </summary>
        private const string FunctionalChannelsSettingsId = "FunctionalChannelsSettings";

        /// <summary>
        /// Project parts which behave like system settings
        /// </summary>
        private const string AlarmSystemProjectPart = "Alarm System Project Part";

        private const string DcsProjectPart = "DCS Project Part";

        private const string KnxProjectPart = "KNX Project Part";

        private const string AlarmSystemSettings = "Alarm System Settings";

        private const string DoorCommunicationSystemSettings = "Door Communication System Settings";

        private const string KnxSystemSettings = "KNX System Setttings";

        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(MajorChangeHandler8To9));

        /// <summary>
        /// Turns the SystemType text of a project part into a SystemTypeEnum value for
        /// GetSystemType.
        /// </summary>
        private static readonly System.ComponentModel.TypeConverter SystemTypeConverter = TypeDescriptor.GetConverter(typeof(SystemTypeEnum));

        private readonly System.Func<XElement, IXmlInterpreter> xmlInterpreterCreator;

        private IImportEntryFactory entryFactory;

        public MajorChangeHandler8To9(System.Func<XElement, IXmlInterpreter> xmlInterpreterCreator, IImportEntryFactory entryFactory)
        {
            this.xmlInterpreterCreator = xmlInterpreterCreator;
            this.entryFactory = entryFactory;
        }

        public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
        {
            var sortedEntries = SortEntries(entries);
            // Settings and parts are passed as array copies, so entries added to the entry list
            // during the settings pass are neither iterated here nor sorted into either group.
            var relations = this.UpdateProjectSettings(entries, sortedEntries.ProjectSettings.ToArray());
            this.UpdateProjectParts(relations, sortedEntries.ProjectParts.ToArray());

            var result = new MajorChangeResult
                             {
                                 Status = MajorChangeResultStatus.Success,
                                 Message = string.Empty
                             };
            return result;
        }

        private SystemApplicationRelations UpdateProjectSettings(IList<IEntry> entries, params IXmlEntry[] projectSettings)
        {
            var relations = new SystemApplicationRelations();
            foreach (var xmlEntry in projectSettings)
            {
                // EntityName is read before the functional channels entry is renamed, so the
                // checks below still see its old name.
                var entityName = this.xmlInterpreterCreator(xmlEntry.Content).GetNodeValue("EntityName");
                var enabled = this.xmlInterpreterCreator(xmlEntry.Content).GetCustomTypeValue<bool>("Enabled");

                if (entityName.Equals(FunctionalChannelsSettingsId))
                {
                    // Runs whether or not the settings are enabled; the new scenes entry joins the
                    // entry list but gets no further processing in this handler.
                    entries.Add(this.CreateTimerAndScenesFromFuntionalChannel(xmlEntry));
                }

                // Only enabled settings activate applications. Example: enabled
                // FunctionalChannelsSettings activates both Timer and Scenes, and a later enabled
                // TimerSettings adds nothing because activation ignores duplicates.
                if (enabled)
                {
                    if (entityName.Equals("AlarmSystemSettings"))
                    {
                        relations.ActivateApplication(ApplicationType.Alarm);
                    }
                    else if (entityName.Equals("DoorCommunicationSettings"))
                    {
                        relations.ActivateApplication(ApplicationType.DCS);
                    }
                    else if (entityName.Equals(FunctionalChannelsSettingsId))
                    {
                        relations.ActivateApplication(ApplicationType.Timer);
                        relations.ActivateApplication(ApplicationType.Scenes);
                    }
                    else if (entityName.Equals("LogicEditorSettings"))
                    {
                        relations.ActivateApplication(ApplicationType.Logic);
                    }
                    else if (entityName.Equals("ScenesSettings"))
                    {
                        relations.ActivateApplication(ApplicationType.Scenes);
                    }
                    else if (entityName.Equals("TimerSettings"))
                    {
                        relations.ActivateApplication(ApplicationType.Timer);
                    }
                    else if (entityName.Equals("VisualizationSettings"))
                    {
                        relations.ActivateApplication(ApplicationType.Visu);
                    }
                }
            }

            return relations;
        }

        private void UpdateProjectParts(SystemApplicationRelations relations, params IXmlEntry[] projectParts)
        {
            foreach (var xmlEntry in projectParts)
            {
                var systemType = this.GetSystemType(xmlEntry);
                var entityName = this.xmlInterpreterCreator(xmlEntry.Content).GetNodeValue("EntityName");

                // Branches are tested in the order Alarm, DCS, KNX, and each matches either a
                // parsed SystemType or the matching legacy EntityName. So a part with SystemType
                // Dcs but the alarm part's EntityName lands in the alarm branch.
                if ((systemType.HasValue && systemType.Equals(SystemTypeEnum.Alarm)) || entityName.Equals(AlarmSystemProjectPart))
                {
                    xmlEntry.Content.SetElementValue(XmlNamespace.Configuration + "EntityName", AlarmSystemSettings);
                    // Adds a new Enabled element rather than setting an existing one; its value is
                    // true when any application tied to that system was enabled in the settings
                    // pass.
                    xmlEntry.Content.Add(
                        new XElement(XmlNamespace.Configuration + "Enabled", relations.IsSystemUsed(SystemTypeEnum.Alarm)));
                }
                else if ((systemType.HasValue && systemType.Equals(SystemTypeEnum.Dcs)) || entityName.Equals(DcsProjectPart))
                {
                    xmlEntry.Content.SetElementValue(
                        XmlNamespace.Configuration + "EntityName",
                        DoorCommunicationSystemSettings);
                    xmlEntry.Content.Add(
                        new XElement(
                            XmlNamespace.Configuration + "Enabled",
                            relations.IsSystemUsed(SystemTypeEnum.Dcs)));
                }
                else if ((systemType.HasValue && systemType.Equals(SystemTypeEnum.Knx)) || entityName.Equals(KnxProjectPart))
                {
                    xmlEntry.Content.SetElementValue(XmlNamespace.Configuration + "EntityName", KnxSystemSettings);
                    xmlEntry.Content.Add(
                        new XElement(XmlNamespace.Configuration + "Enabled", relations.IsSystemUsed(SystemTypeEnum.Knx)));
                }
                else
                {
                    // Fallback when neither SystemType nor EntityName identifies a system: the
                    // part is logged and converted as KNX.
                    Log.Error(
                        $"Unable to identify system type from project part. System type was used as KNX.\n{xmlEntry}");
                    xmlEntry.Content.SetElementValue(XmlNamespace.Configuration + "EntityName", KnxSystemSettings);
                    xmlEntry.Content.Add(
                        new XElement(XmlNamespace.Configuration + "Enabled", relations.IsSystemUsed(SystemTypeEnum.Knx)));
                }
            }
        }

        private SystemTypeEnum? GetSystemType(IXmlEntry systemSettings)
        {
            try
            {
                // A missing SystemType node is passed to the converter as an empty string; any
                // conversion failure is logged and returned as null, so UpdateProjectParts falls
                // back to EntityName.
                return SystemTypeConverter.ConvertFromString(
                    this.xmlInterpreterCreator(systemSettings.Content).GetNodeValue("SystemType")
                    ?? string.Empty) as SystemTypeEnum?;
            }
            catch (Exception ex)
            {
                Log.Error(
                    $"Unable to read system type from project part.\nMessage:{ex.Message}\n{systemSettings}");
                return null;
            }
        }

        /// <summary>
        /// Creates the timer and scenes from funtional channel.
        /// </summary>
        /// <param name="functionalChannel">The functional channel.</param>
        private IXmlEntry CreateTimerAndScenesFromFuntionalChannel(IXmlEntry functionalChannel)
        {
            // Renames the original functional channels entry in place, so the original becomes the
            // timer settings and the copy below starts from the same renamed content.
            functionalChannel.Content.SetElementValue(XmlNamespace.Configuration + "EntityName", "TimerSettings");

            // Reparsing the serialized XML gives an independent copy, so the scenes edits below
            // leave the timer entry untouched.
            var newXmlContent = XElement.Parse(functionalChannel.Content.ToString());

            var newEntityId = Guid.NewGuid().ToString();

            // Create Scenes application settings based on funcional channels settings.
            var jobDirectory = functionalChannel.FileName.Substring(0, functionalChannel.FileName.LastIndexOf('/'));
            // The new file goes in the original's directory, named $ plus a fresh GUID. Example:
            // jobs/p/a.xml gives jobs/p/$<guid>.xml. The original file name must contain a '/';
            // otherwise Substring receives -1 and throws.
            var newScenesSetting = this.entryFactory.CreateXmlEntry(
                jobDirectory + "/$" + $"{newEntityId}.xml",
                newXmlContent,
                functionalChannel.Collection);
            // The copy gets its own EntityId, equal to the GUID in its file name, and is renamed
            // ScenesSettings; it keeps the original's collection.
            newScenesSetting.Content.SetElementValue(XmlNamespace.Configuration + "EntityId", newEntityId);
            newScenesSetting.Content.SetElementValue(XmlNamespace.Configuration + "EntityName", "ScenesSettings");

            return newScenesSetting;
        }

        private SortedEntries SortEntries(IList<IEntry> entries)
        {
            var sortedEntries = new SortedEntries();
            // Non-XML entries and entries in any other collection are left out of both groups.
            foreach (var entry in entries.OfType<IXmlEntry>())
            {
                if (entry.CollectionMatches(ProjectCollection.ProjectParts))
                {
                    sortedEntries.ProjectParts.Add(entry);
                }
                else if (entry.CollectionMatches(ProjectCollection.ProjectSettings))
                {
                    sortedEntries.ProjectSettings.Add(entry);
                }
            }

            return sortedEntries;
        }

        #region Nested Classes
        private class SortedEntries
        {
            public IList<IXmlEntry> ProjectParts { get; } = new List<IXmlEntry>();

            public IList<IXmlEntry> ProjectSettings { get; } = new List<IXmlEntry>();
        }

        /// <summary>
        /// Records which applications the settings enabled and answers whether any application tied
        /// to a given system type is in use.
        /// </summary>
        private class SystemApplicationRelations
        {
            private readonly IList<ApplicationType> activatedApplications = new List<ApplicationType>();

            public void ActivateApplication(ApplicationType application)
            {
                // Keeps each application at most once, so overlapping settings that activate the
                // same application do not add repeats.
                if (!this.activatedApplications.Contains(application))
                {
                    this.activatedApplications.Add(application);
                }
            }

            /// <summary>
            /// Alarm and DCS each depend on their single application, while KNX counts as in use
            /// when Logic, Scenes, Timer or Visu is active. Any other system type throws
            /// ArgumentException.
            /// </summary>
            public bool IsSystemUsed(SystemTypeEnum system)
            {
                switch (system)
                {
                    case SystemTypeEnum.Alarm:
                        return this.activatedApplications.Contains(ApplicationType.Alarm);
                    case SystemTypeEnum.Dcs:
                        return this.activatedApplications.Contains(ApplicationType.DCS);
                    case SystemTypeEnum.Knx:
                        return this.activatedApplications.Contains(ApplicationType.Logic)
                               || this.activatedApplications.Contains(ApplicationType.Scenes)
                               || this.activatedApplications.Contains(ApplicationType.Timer)
                               || this.activatedApplications.Contains(ApplicationType.Timer)
                               || this.activatedApplications.Contains(ApplicationType.Visu);
                    default:
                        {
                            throw new ArgumentException($"System type {system} is not implemented as system settings.");
                        }
                }
            }
        }

        private struct ProjectCollection
        {
            public const string ProjectParts = "projectparts";

            public const string ProjectSettings = "projectsettings";
        }
        #endregion
    }
}
