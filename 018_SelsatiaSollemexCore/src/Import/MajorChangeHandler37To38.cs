/*
 * Applies one upgrade step to the entries of an imported project, editing them in place. It adds a
 * flag to the project, copies each channel view's type to a new element, prunes project settings
 * to known and unique ones, switches on the settings of applications that belong to enabled
 * systems, reorders built-in users and re-encrypts stored credentials. Execute runs these steps in
 * a fixed order. It reports success, or the first exception's message, as a result instead of
 * throwing.
 */
namespace Selsatia.Sollemex.Core.Import
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Xml;
	using System.Xml.Linq;

	using Interfaces.Import;

	using ProjectScope;

	using Contracts;
	using Contracts.Import;
	using Contracts.Projects;
	using Contracts.User.Service;
	using Contracts.Utilities;

	using Universal.Extensions;
	using Universal.Types;

	internal class MajorChangeHandler37To38 : IMajorChangeHandler
	{
		private readonly ISystemDependencySystemEntry[] systemDependencySystemEntries;
		private readonly ISdaCredentialsReEncrypter sdaReEncrypter;
		private readonly IPortalPasswordReEncrypter portalPasswordChangeHandler;

		/// <summary>
		/// Parses the SystemType text of system settings in GetActiveSystems.
		/// </summary>
		private static readonly System.ComponentModel.TypeConverter SystemTypeConverter = TypeDescriptor.GetConverter(typeof(SystemTypeEnum));

		/// <summary>
		/// Maps application types to the EntityName of their project setting; the values also serve
		/// as the list of known settings, so RemoveObsoleteSettings deletes any project setting
		/// whose EntityName is not one of them.
		/// </summary>
		private static readonly IDictionary<ApplicationType, string> ApplicationSettingIds =
			new[]
			{
				new
				{
					ApplicationType = ApplicationType.Alarm,
					SettingsId = "AlarmSystemSettings"
				},
				new
				{
					ApplicationType = ApplicationType.DCS,
					SettingsId = "DoorCommunicationSettings"
				},
				new
				{
					ApplicationType = ApplicationType.Logic,
					SettingsId = "LogicEditorSettings"
				},
				new
				{
					ApplicationType = ApplicationType.Scenes,
					SettingsId = "ScenesSettings"
				},
				new
				{
					ApplicationType = ApplicationType.Sda,
					SettingsId = "SecureDeviceAccessSettings"
				},
				new
				{
					ApplicationType = ApplicationType.Timer,
					SettingsId = "TimerSettings"
				},
				new
				{
					ApplicationType = ApplicationType.Visu,
					SettingsId = "VisualizationSettings"
				}
			}.ToDictionary(entry => entry.ApplicationType, entry => entry.SettingsId);

		public MajorChangeHandler37To38(ISystemSettingDependencyParser systemSettingDependencyParser,
			ISdaCredentialsReEncrypter sdaReEncrypter, IPortalPasswordReEncrypter portalPasswordChangeHandler)
		{
			this.sdaReEncrypter = sdaReEncrypter;
			this.portalPasswordChangeHandler = portalPasswordChangeHandler;

			// The dependency systems are read once here; UpdateApplicationSettings searches this
			// array for each active system.
			systemDependencySystemEntries = systemSettingDependencyParser.Systems.ToArray();
		}

		public IMajorChangeResult Execute(IList<IEntry> entries, string newProjectId)
		{
			try
			{
				UpdateRecommendedUpdatesInProject(entries.Where(entry => entry.CollectionMatches(CollectionId.Project)).OfType<IXmlEntry>());

				UpdateChannelviewsWithChannelTypeId(entries.Where(entry => entry.CollectionMatches(CollectionId.ChannelView)).OfType<IXmlEntry>());

				// Runs before UpdateApplicationSettings, so the setting found there by EntityName
				// is the single one left after duplicates are removed.
				CleanupProjectSettings(entries);

				var activeSystems = GetActiveSystems(entries.Where(entry => entry.CollectionMatches(CollectionId.SystemSetting)).OfType<IXmlEntry>())?.ToArray();
				if (activeSystems != null)
				{
					UpdateApplicationSettings(
						activeSystems,
						entries.Where(entry => entry.CollectionMatches(CollectionId.ProjectSetting)).OfType<IXmlEntry>());
				}

				UpdateDefaultUserOrder(entries.Where(entry => entry.CollectionMatches(CollectionId.Users)).OfType<IXmlEntry>());

				// Both re-encrypters are optional; each gets every XML entry and picks the ones it
				// needs.
				sdaReEncrypter?.Execute(entries.OfType<IXmlEntry>());
				portalPasswordChangeHandler?.Execute(entries.OfType<IXmlEntry>());

				return new MajorChangeResult()
				{
					Status = MajorChangeResultStatus.Succeeded,
					Message = string.Empty
				};
			}
			catch (Exception e)
			{
				// Any exception becomes a Failed result carrying its message; edits already made
				// to the entries are not undone.
				return new MajorChangeResult()
				{
					Status = MajorChangeResultStatus.Failed,
					Message = e.Message
				};
			}
		}

		private void UpdateRecommendedUpdatesInProject(IEnumerable<IXmlEntry> projects)
		{
			foreach (var project in projects)
			{
				// Adds the flag under the root element, written as "true" by XmlConvert.
				project.AddNode(project.Content.Name.LocalName, "RecommendedUpdatesAlways",
					XmlConvert.ToString(true));
			}
		}

		private void UpdateChannelviewsWithChannelTypeId(IEnumerable<IXmlEntry> channelviewEntries)
		{
			foreach(var channelview in channelviewEntries)
			{
				var oldUrn = channelview.GetElementValue<string>("ChannelTypeUrn");
				// The URN value is copied as is; the ChannelTypeUrn element itself is left in
				// place.
				channelview.SetElementValue<string>("ChannelTypeId", oldUrn);
			}
		}

		/// <summary>
		/// Lazily yields the system type of each enabled system setting; entries whose SystemType
		/// is missing or doesn't convert to SystemTypeEnum are skipped.
		/// </summary>
		private IEnumerable<SystemTypeEnum> GetActiveSystems(IEnumerable<IXmlEntry> systemSettingEntries)
		{
			foreach (var systemSettingEntry in systemSettingEntries)
			{
				var systemTypeText = systemSettingEntry.GetElementValue<string>("SystemType");
				if(systemTypeText == null ||  !(SystemTypeConverter.ConvertFromInvariantString(systemTypeText) is SystemTypeEnum systemType))
				{
					continue;
				}

				if (systemSettingEntry.GetElementValue<bool>("Enabled"))
				{
					yield return systemType;
				}
			}
		}

		private void UpdateApplicationSettings(IEnumerable<SystemTypeEnum> activeSystems, IEnumerable<IXmlEntry> applicationSettingsEntries)
		{
			var applicationSettingsEntriesArray = applicationSettingsEntries.ToArray();
			foreach(var activeSystem in activeSystems)
			{
				// Only the first dependency entry for the system counts; systems the parser
				// doesn't know are skipped.
				var systemEntry = systemDependencySystemEntries.FirstOrDefault(entry => entry.System == activeSystem);
				if(systemEntry == null)
				{
					continue;
				}

				// Only applications selectable in Full projects are considered, and of those only
				// ones listed in ApplicationSettingIds get their setting enabled.
				foreach (var application in systemEntry.Applications.Where(app => app.ProjectTypesForSelection.Contains(ProjectType.Full)))
				{
					if (ApplicationSettingIds.ContainsKey(application.Application))
					{
						var correspondingSettingsId = ApplicationSettingIds[application.Application];
						if (correspondingSettingsId == null)
						{
							continue;
						}

						// EntityName is compared ignoring case, so "timersettings" matches
						// "TimerSettings"; a setting with no EntityName never matches.
						var appSettingEntry = applicationSettingsEntriesArray.FirstOrDefault(entry => entry.GetElementValue<string>("EntityName")
							?.Equals(correspondingSettingsId, StringComparison.InvariantCultureIgnoreCase) == true);

						if (appSettingEntry != null)
						{
							// Only an existing Enabled node is set to true; nothing here sets a
							// setting to false.
							var appSettingEnabledElement = appSettingEntry.GetNode("Enabled");
							if (appSettingEnabledElement != null)
							{
								appSettingEnabledElement.Value = XmlConvert.ToString(true);
							}
						}
					}


				}
			}
		}

		private void UpdateDefaultUserOrder(IEnumerable<IXmlEntry> usersEntries)
		{
			foreach (var userEntry in usersEntries)
			{
				var userTypeText = userEntry.GetElementValue<string>("BuiltInType");
				// The type name is parsed ignoring case; users without a recognized BuiltInType
				// are left unchanged.
				if (userTypeText == null || !Enum.TryParse(userTypeText, true, out BuiltInUserTypes userType))
				{
					continue;
				}

				var smartIndex = userEntry.GetNode("SmartIndex");
				if (smartIndex != null)
				{
					// Admin gets SmartIndex 1 and ServiceTechnician 2; other built-in types keep
					// their value, as do users lacking a SmartIndex node.
					if (userType == BuiltInUserTypes.ServiceTechnician)
					{
						smartIndex.Value = "2";
					}
					else if (userType == BuiltInUserTypes.Admin)
					{
						smartIndex.Value = "1";
					}
				}
			}
		}

		/// <summary>
		/// Removes unknown settings; where full export data contain double settings, only the first one of them is kept
		/// </summary>
		/// <param name="allEntries">All given data of the export</param>
		private void CleanupProjectSettings(IList<IEntry> allEntries)
		{
			RemoveObsoleteSettings(allEntries);
			RemoveDuplicatedSettings(allEntries);
		}

		private void RemoveDuplicatedSettings(IList<IEntry> allEntries)
		{
			// Settings are grouped by EntityName in list order; the fallback to an empty array
			// covers a null result.
			var projectSettingGroupedByEntityName = GetProjectSettings(allEntries)?.GroupBy(entry => entry.GetElementValue<string>("EntityName"))
				?? new IGrouping<string, IXmlEntry>[] { };
			foreach (var projectSettingGroup in projectSettingGroupedByEntityName)
			{
				// Skip(1) keeps the first entry of each group and removes the rest from the shared
				// list.
				projectSettingGroup.Skip(1).ForEach(duplicate => allEntries.Remove(duplicate));
			}
		}

		private void RemoveObsoleteSettings(IList<IEntry> allEntries)
		{
			// GetProjectSettings returns an array, so removing entries from the list inside this
			// loop does not disturb the enumeration.
			foreach (var projectSetting in GetProjectSettings(allEntries))
			{
				// A setting with no EntityName is removed too, since no mapped value is null.
				if (!ApplicationSettingIds.Values.Contains(projectSetting.GetElementValue<string>("EntityName")))
				{
					allEntries.Remove(projectSetting);
				}
			}
		}

		private IEnumerable<IXmlEntry> GetProjectSettings(IList<IEntry> fromEntries)
		{
			return fromEntries.Where(entry => entry.CollectionMatches(CollectionId.ProjectSetting))?.OfType<IXmlEntry>().ToArray();
		}
	}
}
