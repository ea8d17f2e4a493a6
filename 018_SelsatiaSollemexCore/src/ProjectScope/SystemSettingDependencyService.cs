/*
 * Answers which systems and applications are offered for a project type, for creation or for
 * selection, from the parsed dependency entries held as an array. Creation queries take the
 * project type from the caller, while selection queries infer it from the open project and the
 * system settings on every call. Per-system application queries return null when the system has no
 * entry.
 */
namespace Selsatia.Sollemex.Core.ProjectScope
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
	using Selsatia.Sollemex.Core.Contracts.Projects;
	using Selsatia.Sollemex.Core.ProjectScope;
	using Selsatia.Sollemex.Universal.Extensions;

	public class SystemSettingDependencyService : ISystemSettingDependencyService
	{
		private readonly ISystemDependencySystemEntry[] systemSettingDependencies;

		private readonly ICurrentProjectProvider currentProjectProvider;

		public SystemSettingDependencyService(ISystemSettingDependencyParser systemSettingDependencyParser, ICurrentProjectProvider currentProjectProvider)
		{
			// Reading Systems here makes the parser build its list once; this service keeps that
			// array for its lifetime.
			this.systemSettingDependencies = systemSettingDependencyParser.Systems?.ToArray() ?? Array.Empty<ISystemDependencySystemEntry>();
			this.currentProjectProvider = currentProjectProvider;
		}

		public IEnumerable<SystemTypeEnum> GetSystemsForCreation(ProjectType projectType)
		{
			return this.systemSettingDependencies
				.WhereSelect(
					system => system.ProjectTypesForCreation.Contains(projectType),
					entry => entry.System)
				.Distinct();
		}

		public IEnumerable<SystemTypeEnum> GetSystemsForSelection()
		{
			return this.GetSystemsForSelection(this.EvaluateMostPossibleProjectType());
		}

		public IEnumerable<ApplicationType>? GetApplicationsForCreation(SystemTypeEnum systemType, ProjectType projectType)
		{
			// Only the first entry with this system type is consulted.
			var systemEntry = this.systemSettingDependencies.FirstOrDefault(system => system.System.Equals(systemType));
			if (systemEntry == null)
			{
				return null;
			}

			return systemEntry.Applications.WhereSelect(
				application => application.ProjectTypesForCreation.Contains(projectType),
				application => application.Application)
				.Distinct();
		}

		public IEnumerable<ApplicationType>? GetApplicationsForSelection(SystemTypeEnum systemType)
		{
			return this.GetApplicationsForSelection(systemType, this.EvaluateMostPossibleProjectType());
		}

		public IEnumerable<SystemTypeEnum> GetSystemTypesForApplicationOnSelection(ApplicationType applicationType)
		{
			// If the inferred type equals the enum's zero value, no systems are returned.
			var projectType = this.EvaluateMostPossibleProjectType();
			if (projectType == default)
			{
				return Array.Empty<SystemTypeEnum>();
			}

			// A system qualifies if it accepts the type for creation or for selection and lists
			// the application; unlike the other queries, this result is not passed through
			// Distinct.
			return this.systemSettingDependencies.Where(system => system.ProjectTypesForCreation.Contains(projectType) || system.ProjectTypesForSelection.Contains(projectType)).WhereSelect(
				system => system.Applications.Any(application => application.Application.Equals(applicationType)),
				system => system.System);
		}

		/// <summary>
		/// Priority order is the SyriTro flag, then active KNX, then Flex, then Services, with
		/// KNXProject as the fallback.
		/// </summary>
		private ProjectType EvaluateMostPossibleProjectType()
		{
			if (this.currentProjectProvider.GetCurrentOpenedProject()?.SyriTro ?? false)
			{
				return ProjectType.SyriTro;
			}

			// ToDictionary throws ArgumentException on a repeated SystemType, and each lookup
			// reached below throws KeyNotFoundException when Knx, Generic or Sda has no entry.
			var systemTypes = this.currentProjectProvider.GetSystemsSettings()
				?.ToDictionary(entry => entry.SystemType, entry => entry.IsActive);

			if (systemTypes != null)
			{
				if (systemTypes[SystemTypeEnum.Knx])
				{
					return ProjectType.KNXProject;
				}

				if (systemTypes[SystemTypeEnum.Generic])
				{
					return ProjectType.FLEXProject;
				}

				if (systemTypes[SystemTypeEnum.Sda])
				{
					return ProjectType.ServicesProject;
				}
			}

			// Reached when there are no settings or none of the three checked systems is active.
			return ProjectType.KNXProject;
		}

		private IEnumerable<SystemTypeEnum> GetSystemsForSelection(ProjectType projectType)
		{
			return this.systemSettingDependencies
				.WhereSelect(
					entry => entry.ProjectTypesForSelection.Contains(projectType),
					entry => entry.System)
				.Distinct();
		}

		private IEnumerable<ApplicationType>? GetApplicationsForSelection(SystemTypeEnum systemType, ProjectType projectType)
		{
			var systemEntry = this.systemSettingDependencies.FirstOrDefault(system => system.System.Equals(systemType));
			if (systemEntry == null)
			{
				return null;
			}

			return systemEntry.Applications.WhereSelect(
				application => application.ProjectTypesForSelection.Contains(projectType),
				application => application.Application)
				.Distinct();
		}
	}
}
