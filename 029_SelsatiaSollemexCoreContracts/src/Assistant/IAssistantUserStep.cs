namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
	/// <summary>
	/// The assistant step in which the users are set up.
	/// </summary>
	public interface IAssistantUserStep : IAssistantStep
	{
	}
}
