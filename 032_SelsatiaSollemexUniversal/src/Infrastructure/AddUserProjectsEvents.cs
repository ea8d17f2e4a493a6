/*
 * Declares the Prism event for adding a user project and its arguments. ProjectId stays null when
 * no id is passed.
 */
namespace Selsatia.Sollemex.Universal.Infrastructure
{
	using Prism.Events;

	public class AddUserProjectEvent : PubSubEvent<AddUserProjectEventArgs>
	{
	}

	public class AddUserProjectEventArgs : SelsatiaEventArgs
	{
		public AddUserProjectEventArgs(string projectId = null)
		{
			if (projectId != null)
			{
				this.ProjectId = projectId;
			}
		}

		public string ProjectId { get; }
	}
}
