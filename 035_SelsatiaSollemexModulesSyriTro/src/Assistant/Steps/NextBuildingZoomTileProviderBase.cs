/*
 * Finds the next element after a location or selected item in a depth-first walk of the building's
 * location tree. Subclasses decide through IsMatch what counts as a hit and through IsConfigurable
 * which child associations start a location's leaf run. The walk descends through first child
 * locations to the deepest one, starts at its first configurable entity, follows neighbor
 * associations, moves on to the next sibling location's subtree, and after the last sibling visits
 * the parent's own entities. The restartedFromRoot flag is reset by each public GetNext and lets
 * the walk wrap around from the root only once. Each step is a recursive call, so stack depth
 * grows with the number of elements passed over.
 */
namespace Selsatia.Sollemex.Modules.SyriTro.Assistant.Steps
{
  using System;
  using System.Linq;
  using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
  using Selsatia.Sollemex.Core.Contracts;
  using Selsatia.Sollemex.Core.Contracts.Buildings;
  using General;

  internal abstract class NextBuildingZoomTileProviderBase
  {
    private readonly IOrderedCollectionProvider orderedCollectionsService;
    private readonly Lazy<IBuildingFactory> buildingFactory;
    private readonly IRepositoryFactory repositoryFactory;
    private bool restartedFromRoot;

    protected NextBuildingZoomTileProviderBase(IOrderedCollectionProvider orderedCollectionsService,
                                               Lazy<IBuildingFactory> buildingFactory,
                                               IRepositoryFactory repositoryFactory)
    {
      this.orderedCollectionsService = orderedCollectionsService;
      this.buildingFactory = buildingFactory;
      this.repositoryFactory = repositoryFactory;
    }

    public IServiceObject GetNext(IIdObject currentLocation, IIdObject selectedItemId)
    {
      // Both lookups by id use this repository, which is disposed once the walk has returned.
      using (var repository = this.repositoryFactory.CreateRepository())
      {
        IServiceObject selectedItem = null;
        if (selectedItemId != null)
        {
          selectedItem = repository.GetById<IServiceObject>(selectedItemId);
        }
        return GetNext(repository.GetById<ILocationModel>(currentLocation), selectedItem);
      }
    }

    public IServiceObject GetNext(ILocationModel location, IServiceObject selectedId)
    {
      this.restartedFromRoot = false;
      return this.GetNextInternal(location, this.GetInitialSelectedItem(location, selectedId));
    }

    public IServiceObject GetNext(ILocationModel currentLevel)
    {
      this.restartedFromRoot = false;
      return this.GetNextInternal(currentLevel, this.GetFirstChildLocationOrConfigurableEntity(currentLevel));
    }

    private IServiceObject GetInitialSelectedItem(ILocationModel location, IServiceObject selectedItem)
    {
      // A configurable selection is the current position, so the search starts after it and does
      // not return it again.
      if (this.IsConfigurable(selectedItem))
      {
        return this.GetNextConfigurableItem(location, selectedItem);
      }

      if (selectedItem != null)
      {
        return selectedItem;
      }

      // With no selection, the walk starts at the location's first child location or, if it has
      // none, at its first configurable entity.
      return this.GetFirstChildLocationOrConfigurableEntity(location);
    }

    private IServiceObject GetNextConfigurableItem(ILocationModel location, IServiceObject selectedItem)
    {
      return this.EnterLeafProcessing(location, selectedItem, true);
    }

    private IServiceObject GetNextInternal(ILocationModel currentLevel, IServiceObject selectedItem)
    {
      // A location given as the starting point is descended into rather than tested itself.
      if (selectedItem is ILocationModel childLocation)
      {
        return this.EnterSubTree(childLocation);
      }

      return this.EnterLeafProcessing(currentLevel, selectedItem);
    }

    private IServiceObject EnterSubTree(ILocationModel selectedItem)
    {
      // Example: a root R with child A, whose only child A1 has no child locations, leads here to
      // A1's first configurable entity.
      var firstChild = this.GetFirstChildLocation(selectedItem);
      if (firstChild != null)
      {
        return this.EnterSubTree(firstChild);
      }
      else
      {
        return this.EnterLeafProcessing(selectedItem, this.GetFirstConfigurableEntity(selectedItem));
      }
    }

    private ILocationModel GetFirstChildLocation(ILocationModel location)
    {
      return this.orderedCollectionsService.GetChildLocations(location).FirstOrDefault();
    }

    private IServiceObject EnterLeafProcessing(ILocationModel currentLevel, IServiceObject selectedItem, bool skipInitialMatch = false)
    {
      if (selectedItem != null)
      {
        // skipInitialMatch applies only to the first item; neighbors reached by recursion are
        // always tested.
        if (!skipInitialMatch && this.IsMatch(selectedItem))
        {
          return selectedItem;
        }

        var neighbor = this.GetNextLeaf(currentLevel, selectedItem);
        if (neighbor != null)
        {
          return this.EnterLeafProcessing(currentLevel, neighbor);
        }
      }

      // At the root with no match left, the walk starts over from the first subtree once; if the
      // root is reached again without a match, nothing matches anywhere and null is returned.
      if (this.IsRoot(currentLevel))
      {
        if (this.restartedFromRoot)
        {
          return null;
        }

        this.restartedFromRoot = true;
        return this.EnterSubTree(currentLevel);
      }

      return this.ProcessNeighbor(currentLevel);
    }

    private IServiceObject ProcessNeighbor(ILocationModel currentLevel)
    {
      var neighbor = this.GetNeighborLocation(currentLevel);
      if (neighbor != null)
      {
        return this.EnterSubTree(neighbor);
      }

      // Example: R holds locations A and B without child locations. After A's last entity the walk
      // enters B, and after B's last entity MoveToParent goes on to R's own entities before the
      // root restart.
      return this.MoveToParent(currentLevel);
    }

    private IServiceObject MoveToParent(ILocationModel currentLevel)
    {
      var parent = this.GetParent(currentLevel);
      var firstConfigurableEntity = this.GetFirstConfigurableEntity(parent);
      // Returning to the parent visits its own entities after all of its child locations, so a
      // location's entities come after those of its sub-locations.
      return this.EnterLeafProcessing(parent, firstConfigurableEntity);
    }

    private IServiceObject GetNextLeaf(ILocationModel currentLevel, IServiceObject selectedItem)
    {
      return this.orderedCollectionsService.GetNeighborAssociation(currentLevel, selectedItem);
    }

    private bool IsRoot(ILocationModel currentLevel)
    {
      // The == on interface types compares references, so the entry point must be the same
      // instance that the tree walk holds.
      return this.GetRoot() == currentLevel;
    }

    private ILocationModel GetRoot()
    {
      return this.buildingFactory?.Value?.GetEntryPoint();
    }


    private IServiceObject GetFirstConfigurableEntity(ILocationModel parent)
    {
      return this.orderedCollectionsService.GetChildAssociations(parent).Where(this.IsConfigurable).FirstOrDefault();
    }

    private IServiceObject GetFirstChildLocationOrConfigurableEntity(ILocationModel location)
    {
      var firstChildLocation = this.orderedCollectionsService.GetChildLocations(location).FirstOrDefault();
      return firstChildLocation ?? GetFirstConfigurableEntity(location);
    }


    private ILocationModel GetParent(ILocationModel item)
    {
      return this.orderedCollectionsService.GetParentLocation(item);
    }

    private ILocationModel GetNeighborLocation(ILocationModel location)
    {
      return this.orderedCollectionsService.GetNeighborLocation(location);
    }

    protected abstract bool IsMatch(IServiceObject selectedItem);

    protected abstract bool IsConfigurable(IServiceObject selectedItem);
  }
}
