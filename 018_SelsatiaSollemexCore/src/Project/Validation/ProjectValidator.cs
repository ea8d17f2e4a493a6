/*
 * Checks and generates project names against the names of the projects known to the workbench
 * projects service. Both dependencies are Lazy and are resolved on first use. IsProjectNameUnique
 * validates a name against every other project's name. CreateUniqueProjectName asks the property
 * validator for a valid value derived from a base name and all existing names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core.Contracts.Validation;
using RR = Selsatia.Sollemex.Resources.Resources;

namespace Selsatia.Sollemex.Core.Project.Validation
{
	public class ProjectValidator : IProjectValidator
	{
		private readonly Lazy<IPropertyValidator> propertyValidator;
		private readonly Lazy<IWorkbenchProjectsService> projectsService;

		public ProjectValidator( Lazy<IPropertyValidator> propertyValidator, Lazy<IWorkbenchProjectsService> projectsService )
		{
			this.propertyValidator = propertyValidator;
			this.projectsService = projectsService;
		}

		public bool IsProjectNameUnique( IIdObject idToExclude, string name )
		{
			// Example: if the only project is the one being excluded, the list is empty and the
			// method returns true without consulting the validator.
			var entity = projectsService.Value.GetProjects()
				.Where( dm => !dm.Id.Equals( idToExclude ) ).ToList();

			if ( entity.Any() )
			{
				// A null validator makes the name count as not unique.
				return propertyValidator.Value?.Validate( GetEntityNames( entity ), name ) ?? false;
			}

			return true;
		}

		public string CreateUniqueProjectName( string baseName = null )
		{
			var existingProjects = projectsService.Value.GetProjects();

			// A null baseName falls back to the default new-project text from resources.
			return propertyValidator.Value.CreateValidValue( GetEntityNames( existingProjects ), baseName ?? RR.DefaultTextNewProject );
		}

		private static HashSet<string> GetEntityNames( IEnumerable<IProjectModel> projectsCollection )
		{
			// Duplicate entity names collapse into a single set entry.
			return new HashSet<string>( projectsCollection.Select( dm => dm.EntityName ) );
		}
	}
}
