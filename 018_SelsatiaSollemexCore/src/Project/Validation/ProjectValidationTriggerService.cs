/*
 * Marks projects for validation and runs validation when a marked project is opened.
 * ValidateProjectOnOpeningEvent adds an id to the shared projectsToValidate set.
 * OpenedProjectEvent then checks that set, removes the id and runs ValidateAsync. If the result
 * has messages, they are stored in the check status and the message view is shown. A project must
 * be marked before its open event, and each marking triggers at most one validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Types;

using Prism.Events;
using Selsatia.Sollemex.Core.Contracts.Projects;

namespace Selsatia.Sollemex.Core.Project.Validation
{
	public class ProjectValidationTriggerService : IProjectValidationTriggerService
	{
		/// <summary>
		/// The pattern has no anchors, so a string that merely contains a GUID-shaped substring
		/// also matches.
		/// </summary>
		private static readonly Regex GuidExpression = new Regex( @"[A-Fa-f0-9]{8}(-[A-Fa-f0-9]{4}){3}-[A-Fa-f0-9]{12}" );
		private static readonly string ProjectsFolderName = TypeDescriptor.GetConverter( typeof( QualifiedName ) ).ConvertToString( QualifiedName.Projects );

		private readonly IValidationService validationService;
		private readonly IMessageServiceViewModel messageServiceViewModel;
		private readonly IProjectCheckStatus projectCheckStatus;
		private readonly HashSet<IIdObject> projectsToValidate;

		public ProjectValidationTriggerService( IValidationService validationService, IMessageServiceViewModel messageServiceViewModel, IEventAggregator eventAggregator, IProjectCheckStatus projectCheckStatus, HashSet<IIdObject> projectsToValidate )
		{
			this.validationService = validationService;
			this.messageServiceViewModel = messageServiceViewModel;
			this.projectCheckStatus = projectCheckStatus;
			this.projectsToValidate = projectsToValidate;

			// Subscribe takes an action, so the publisher does not wait for the async validation
			// to finish.
			eventAggregator.GetEvent<OpenedProjectEvent>().Subscribe( async openProjArgs => await ValidateProject( openProjArgs ) );
			eventAggregator.GetEvent<ValidateProjectOnOpeningEvent>().Subscribe( ValidateOnProjectOpen );
		}

		/// <summary>
		///	Allows to mark a specific project for validation on load.
		///	Can take a string with the project main key (SYSID) or an IIdObject with the project AppId.
		/// </summary>
		private void ValidateOnProjectOpen( ValidateProjectOnOpeningEventArgs projectToValidate )
		{
			// An IIdObject is accepted only when its UriString begins with the projects folder
			// name.
			if ( projectToValidate.ProjectId is IIdObject i && i.UriString.StartsWith( ProjectsFolderName ) )
			{
				projectsToValidate.Add( i );
				return;
			}

			if ( projectToValidate.ProjectId is string s && GuidExpression.IsMatch( s ) )
			{
				// The bare GUID is wrapped with the projects folder. ValidateProject finds it
				// later only if the set's equality treats this IdObject as equal to the opened
				// project's Id.
				projectsToValidate.Add( new IdObject( ProjectsFolderName, s ) );
				return;
			}

			// Any other input throws, including an IIdObject outside the projects folder and a
			// string with no GUID.
			throw new ArgumentException( "'projectToValidate' is not a valid type (only 'IIdObject' and 'string' are supported." );
		}

		private async Task ValidateProject( OpenProjectEventArgs openProjectEventArgs )
		{
			// Args that do not carry an IProjectModel, or a model with a null Id, are ignored.
			var projectId = ( openProjectEventArgs.ProjectModel as IProjectModel )?.Id;
			if ( projectId == null )
				return;

			if ( projectsToValidate.Contains( projectId ) )
			{
				// The id is removed before validating, so reopening the same project does not
				// validate again unless it is marked anew.
				projectsToValidate.Remove( projectId );

				IValidationResult validationResult = await validationService.ValidateAsync( false ).ConfigureAwait( false );

				// If validation returns no messages, nothing is stored or shown.
				if ( validationResult.Messages.Any() )
				{
					projectCheckStatus.SetMessages( validationResult.Messages );
					messageServiceViewModel.ShowMessageServiceCommand.Execute(null);
				}
			}
		}
	}
}
