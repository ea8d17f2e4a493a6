/*
 * Supplies the IAssistantState entity that holds the assistant's active step, level and selection.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;

namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
	public interface IAssistantStateModelProvider
	{
		IAssistantState GetAssistantStateProperties();
	}
}
