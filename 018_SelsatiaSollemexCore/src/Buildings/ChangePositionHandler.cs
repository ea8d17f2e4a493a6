/*
 * Applies a series of reposition requests inside one repository, then saves them with a change-log
 * entry whose wording depends on how many requests actually changed something.
 */
namespace Selsatia.Sollemex.Core.Buildings
{
	using System.Linq;
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
	using Selsatia.Sollemex.Core.Contracts.Buildings;
	using Selsatia.Sollemex.Resources;
	using Selsatia.Sollemex.Universal;
	using Selsatia.Sollemex.Universal.Helper;
	using Selsatia.Sollemex.Universal.Interfaces;

	public class ChangePositionHandler : IChangePositionHandler
	{
		private readonly IRepositoryFactory repositoryFactory;

		public ChangePositionHandler(IRepositoryFactory repositoryFactory) => this.repositoryFactory = repositoryFactory;

		/// <summary>
		/// Each request gets a fresh index built from the current predecessor and the fixed
		/// successor. That index then becomes the predecessor for the next request, so the second
		/// request's index is built from the first one's, and so on down the list.
		/// </summary>
		public void ApplyNewPositions(System.Collections.Generic.IList<IRepositionRequest> requestedActions, ISmartIndex predecessor, ISmartIndex succesor, INamedEntity entity)
		{
			using (var repository = this.repositoryFactory.CreateRepository())
			{
				foreach (IRepositionRequest repositionRequest in requestedActions)
				{
					ISmartIndex newIndex = new SmartIndex(predecessor, succesor);
					repositionRequest.Execute(newIndex, repository);
					predecessor = newIndex;
				}

				var changes = requestedActions.Where(ra => ra.HasUnsavedChange).ToList();

				// With no unsaved change nothing is saved at all. One change is logged by the
				// moved entity's name and several by their count, both against the target entity's
				// name.
				if (changes.Count == 1)
				{
					repository.SaveChanges(
					   PropertyNameResolver.GetPropertyName(() => Resources.ChangeLogLocatedItemsMoveAssociation),
					   new LocalizationElement(changes.Single().ReorderedEntityName, false),
					   new LocalizationElement(entity.EntityName, false));
				}
				else if (changes.Count > 1)
				{
					repository.SaveChanges(
					   PropertyNameResolver.GetPropertyName(() => Resources.ChangeLogLocatedItemsMultipleMoveAssociation),
					   new LocalizationElement(changes.Count().ToString(), false),
					   new LocalizationElement(entity.EntityName, false));
				}
			}
		}
	}
}
