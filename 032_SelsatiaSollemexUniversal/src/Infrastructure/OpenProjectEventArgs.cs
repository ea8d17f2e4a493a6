/*
 * Holds what is needed to open a project: either a project model object, or a project id with its
 * service address. Each constructor leaves the other group's properties null. The file also
 * declares a validation event whose args carry an id.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using System;
	using Prism.Events;

	public class OpenProjectEventArgs : SelsatiaEventArgs
	{
		public OpenProjectEventArgs(object projectModel)
		{
			ProjectModel = projectModel;
		}

		public OpenProjectEventArgs(string projectId, Uri serviceUri)
		{
			this.ProjectId = projectId;
			this.ServiceUri = serviceUri;
		}

		public object ProjectModel { get; }
		public string ProjectId { get; }
		public Uri ServiceUri { get; }
	}

	public class ValidateProjectOnOpeningEvent : PubSubEvent<ValidateProjectOnOpeningEventArgs>, IPubSubEvent<ValidateProjectOnOpeningEventArgs>
	{
	}

	public class ValidateProjectOnOpeningEventArgs : SelsatiaEventArgs
	{

		/// <summary>
		/// The id is typed object here, unlike OpenProjectEventArgs.ProjectId, which is a string.
		/// </summary>
		public ValidateProjectOnOpeningEventArgs(object projectId)
		{
			ProjectId = projectId;
		}

		public object ProjectId { get; }
	}
}
