/*
 * Entity model holding the assistant's active step, plus current level and selected item
 * identifiers, as strings.
 */
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

namespace Selsatia.Sollemex.Core.Contracts.Assistant
{
	public interface IAssistantState : IEntityModel
	{
		string ActiveStep { get; set; }

		string CurrentLevelId { get; set; }

		string SelectedItemId { get; set; }
	}
}
