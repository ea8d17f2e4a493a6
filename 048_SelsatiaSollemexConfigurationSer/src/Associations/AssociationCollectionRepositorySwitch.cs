/*
 * Routes association collection requests between two repositories by association id. Ids in a
 * shared list go to the fully loaded repository, and all others go to the older one. The
 * constructor appends two fixed ids to the list it receives, so the caller's list is changed. Full
 * loading of a main collection is supported only for listed ids.
 */
namespace Selsatia.Sollemex.ConfigurationServiceClient.Associations
{
  using System.Collections.Generic;

  using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
  using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.ServiceEventHandling;
  using Selsatia.Sollemex.Universal.Interfaces;

  public class AssociationCollectionRepositorySwitch : IAssociationCollectionRepositoryFacade
  {
    private readonly IAssociationCollectionRepository oldRepository;

    private readonly IAssociationCollectionRepository fullyLoadedRepository;

    /// <summary>
    /// This is the caller's own list, not a copy, and the constructor adds to it. Building twice
    /// with the same list adds the fixed ids twice, which leaves Contains results unchanged.
    /// </summary>
    private readonly IList<string> listOfNewAssociationRepositoryHandlings;

    public AssociationCollectionRepositorySwitch(
      IAssociationCollectionRepository oldRepository,
      IAssociationCollectionRepository fullyLoadedRepository,
      IList<string> listofNewAssociationHandlings)
    {
      this.fullyLoadedRepository = fullyLoadedRepository;
      this.oldRepository = oldRepository;
      this.listOfNewAssociationRepositoryHandlings = listofNewAssociationHandlings;
      string[] associationRepositoryHandlings = {
                                          "d2rg",
                                          "d2wg"
                                        };

      foreach (var associationRepositoryHandling in associationRepositoryHandlings)
      {
        this.listOfNewAssociationRepositoryHandlings.Add(associationRepositoryHandling);
      }
    }

    public void Reset()
    {
      // Both repositories are reset, the fully loaded one first.
      this.fullyLoadedRepository.Reset();
      this.oldRepository.Reset();
    }

    public IServiceObjectReadOnlyCollection GetAssociationCollectionSubSet(IAtomAssociationLinkBase associationLink, IIdObject sourceId)
    {
      // Routing checks the link's Id.Id, the same key the other methods check, so a given link
      // always reaches the same repository.
      if (this.listOfNewAssociationRepositoryHandlings.Contains(associationLink.Id.Id))
      {
        return this.fullyLoadedRepository.GetAssociationCollectionSubSet(associationLink, sourceId);
      }

      return this.oldRepository.GetAssociationCollectionSubSet(associationLink, sourceId);
    }

    public IEnumerable<IAssociationLink> GetMatchingAssociationLinks(IAtomAssociationLinkBase associationLink, IIdObject sourceId)
    {
      if (this.listOfNewAssociationRepositoryHandlings.Contains(associationLink.Id.Id))
      {
        return this.fullyLoadedRepository.GetMatchingAssociationLinks(associationLink, sourceId);
      }

      return this.oldRepository.GetMatchingAssociationLinks(associationLink, sourceId);
    }

    public void LoadMainCollection(IAtomAssociationLinkBase associationLink)
    {
      if (this.listOfNewAssociationRepositoryHandlings.Contains(associationLink.Id.Id))
      {
        this.fullyLoadedRepository.LoadMainCollection(associationLink);
      }
      else
      {
        // For ids outside the list this throws instead of delegating to the older repository.
        throw new System.NotImplementedException("AssociationCollectionRepositorySwitch.LoadMainCollection");
      }
    }

    public void HandleAssociationEvent(IServiceChangeEvent serviceChangeEvent)
    {
      // Events are routed by their association collection id, the key both repositories cache by
      // and match reads on, so each cache gets the events for its own ids.
      if (this.listOfNewAssociationRepositoryHandlings.Contains(serviceChangeEvent.CollectionId))
      {
        this.fullyLoadedRepository.HandleAssociationEvent(serviceChangeEvent);
      }
      else
      {
        this.oldRepository.HandleAssociationEvent(serviceChangeEvent);
      }
    }
  }
}
