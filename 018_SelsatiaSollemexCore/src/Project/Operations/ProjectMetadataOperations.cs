/*
 * Creates project models by delegating to the internal operations handler. Each creation sets up a
 * port connection beforehand and registers the project with the workbench projects service
 * afterwards. Both Create overloads fix the project id first, either the supplied one or a new
 * GUID. Port setup, model construction and registration therefore all use the same id, in that
 * order.
 */
using System;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Operations;
using Selsatia.Sollemex.Core.Contracts.ProjectMetadata;

namespace Selsatia.Sollemex.Core.Project.Operations
{
	internal class ProjectMetadataOperations : IProjectOperations
	{
		private readonly IInternalProjectOperationsHandler projectOperationsHandler;
		private readonly IWorkbenchProjectsService workbenchProjectsService;
		private readonly IPortManager portManager;

		public ProjectMetadataOperations( IInternalProjectOperationsHandler projectOperationsHandler, IWorkbenchProjectsService workbenchProjectsService, IPortManager portManager )
		{
			this.projectOperationsHandler = projectOperationsHandler;
			this.workbenchProjectsService = workbenchProjectsService;
			this.portManager = portManager;
		}

		public IProjectModel Create( string name, IRepository repo, string description = null, bool isSyriTroProject = false, string password = null, string projectId = null )
		{
			// A caller-supplied id is kept as given, and only null produces a fresh GUID.
			projectId = projectId ?? Guid.NewGuid().ToString();
			portManager.SetupConnectionForProject( projectId );
			// The handler is held as IInternalProjectOperationsHandler, so the cast is needed to
			// reach the Create declared on IProjectOperations.
			var project = ( (IProjectOperations)projectOperationsHandler ).Create( name, repo, description, isSyriTroProject, password, projectId );
			workbenchProjectsService.CreateProject( project );

			return project;
		}

		/// <summary>
		/// A new GUID is generated here only when newGuid is not supplied.
		/// </summary>
		public IProjectModel Create( string name, bool isSyriTroProject = false, string newGuid = null, string password = null )
		{
			var projectId = newGuid ?? Guid.NewGuid().ToString();
			portManager.SetupConnectionForProject( projectId );
			// This overload passes the id before the password, matching its own parameter order
			// rather than the one used by the other overload.
			var project = ( (IProjectOperations)projectOperationsHandler ).Create( name, isSyriTroProject, projectId, password );
			workbenchProjectsService.CreateProject( project );

			return project;
		}
	}
}
