/*
 * Manages location models in a repository: creating them with unique names and default
 * associations, walking from any service object up to a containing location, and listing or
 * ordering the items attached to a location. Methods that take an IRepository work inside the
 * caller's repository, while the overloads without one open their own through the repository
 * factory and dispose it before returning. The ordered items of a location come from a fixed set
 * of association kinds plus its child location collection, and they are handed to an ordering
 * calculator for first, last, predecessor and successor lookups. Location ids are resolved upward
 * by stepping to the parent id while that parent sits in a location collection.
 */
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Selsatia.Sollemex.Core.Ui.Buildings {

  public class LocationService : ILocationService {

    // static properties -----------------------------------------------------

    private static readonly TypeConverter QualifiedNameConverter = TypeDescriptor.GetConverter(typeof(QualifiedName));
    /// <summary>
    /// Association kinds whose entities count as items of a location; both GetOrderedModels and the
    /// single-argument GetAssociatedItems read this list, so changing it changes ordering and
    /// listing together.
    /// </summary>
    private static readonly QualifiedName[] AssociationNames = {
      QualifiedName.ComponentsAndTypedElementAssociation,
      QualifiedName.GenericComponentsAndTypedElementAssociation,
      QualifiedName.GenericSubComponentsAndTypedElementAssociation,
      QualifiedName.TypedElementsAndDevicesAssociation,
      QualifiedName.LocationsAndChannelViewsAssociation,
    };

    //------------------------------------------------------------------------

    private readonly IEnumerable<IZoneServiceAddOn> zoneServiceAddOns;
    private readonly IPropertyValidator propertyValidator;
    /// <summary>
    /// Builds a calculator from an array of models; it is invoked anew on each predecessor or
    /// successor request, so the calculator always reflects the current repository contents.
    /// </summary>
    private readonly Func<IOrderedModel[], IOrderingCalculator<IOrderedModel>> createOrderingCalculator;
    private readonly IRepositoryFactory repositoryFactory;

    // instance constructors -------------------------------------------------

    public LocationService(IEnumerable<IZoneServiceAddOn> zoneServiceAddOns, IPropertyValidator propertyValidator,
      Func<IOrderedModel[], IOrderingCalculator<IOrderedModel>> createOrderingCalculator, IRepositoryFactory repositoryFactory) {
      
      this.zoneServiceAddOns = zoneServiceAddOns;
      this.propertyValidator = propertyValidator;
      this.createOrderingCalculator = createOrderingCalculator;
      this.repositoryFactory = repositoryFactory;
    }

    // instance methods ------------------------------------------------------

    public void CreateLocation(ILocationModel modelTemplate, ILocationModel parent, IRepository repository) {
      // The order matters: the id is derived from the parent first, then the logical name is made
      // unique across the project, then the model is created, and only afterwards do the add-ons
      // add default associations to the stored model.
      modelTemplate.Id = IdObject.CreateNewId(parent, QualifiedName.Location);
      modelTemplate.LogicalName = this.GetUniqueLogicalName(repository, parent, (IGdsObject)modelTemplate);
      repository.Create<ILocationModel>(modelTemplate);

      this.zoneServiceAddOns.ForEach(zs => zs.CreateDefaultAssociation(repository, modelTemplate, parent));
    }

    public string CreateEntityNameCopy(IServiceObject parent, ILocationModel newLocationModel, IRepository repository) {

      // get all child collections of parent
      IEnumerable<ILocationModel> locationChildens = repository.GetChildren<ILocationModel>(parent, QualifiedName.Location);

      // Without sibling locations there is nothing to clash with, so the requested name is kept;
      // otherwise the validator receives the set of sibling entity names, where duplicates
      // collapse.
      if (locationChildens == null)
        return newLocationModel.EntityName;

      return this.propertyValidator.CreateValidValue(new HashSet<string>(locationChildens.Select(l => l.EntityName)), newLocationModel.EntityName);
    }

    /// <summary>
    /// Only sets the property on the copy; nothing is written to the repository here.
    /// </summary>
    public void SetEntityNameCopy(IServiceObject parent, ILocationModel copy, IRepository repository) {

      string entityName = this.CreateEntityNameCopy(parent, copy, repository);
      copy.EntityName = entityName;
    }

    public ILocationModel GetEntryPoint(IRepository repository, IProjectModel projectModel) {

      // First throws when the project has no location collection (the entry point). The first match is used
      // as the entry point.
      return repository
        .GetChildCollection<ILocationModel>(projectModel, QualifiedName.Location)
        .First(m => m.Type.Equals(TypedElementTypeEnum.Location) && m.SubType.Equals(TypedElementSubTypeEnum.Collection));
    }

    public IEnumerable<ILocationModel> GetChildren(IRepository repository, ILocationModel locationModel) {
      return repository.GetChildCollection<ILocationModel>(locationModel, QualifiedName.Location);
    }
    public IEnumerable<ILocationModel> GetChildren(ILocationModel parent) {
        using (IRepository repository = this.repositoryFactory.CreateRepository()) {
            return this.GetChildren(repository, parent);
        }
    }

    /// <summary>
    /// Matches by Id equality within the location's ordered items; yields null when no item has
    /// that id.
    /// </summary>
    public IOrderedModel GetOrderedModel(IRepository repository, ILocationModel location, IOrderedModel baseModel) => this.GetOrderedModels(repository, location)
      ?.FirstOrDefault(orderedModel => orderedModel.Id.Equals(baseModel.Id));

    /// <summary>
    /// Returns null when the location has no ordered items or the factory returns no calculator;
    /// with no successor given it returns the calculator's first item, otherwise the item before
    /// the given one.
    /// </summary>
    public IOrderedModel GetPredecessor(IRepository repository, ILocationModel location, IOrderedModel sucessor = null) => GetOrderedModels(repository, location)
      ?.ToArray() is var orderedModels && orderedModels?.Any() is true ? this.createOrderingCalculator.Invoke(orderedModels) is var orderingCalculator && orderingCalculator is not null ? sucessor is null ? orderingCalculator.GetFirst() : orderingCalculator.GetPredecessor(sucessor) : null : null;

    /// <summary>
    /// Mirror of GetPredecessor: with no predecessor given it returns the calculator's last item,
    /// otherwise the item after the given one.
    /// </summary>
    public IOrderedModel GetSucessor(IRepository repository, ILocationModel location, IOrderedModel predecessor = null) => GetOrderedModels(repository, location)
      ?.ToArray() is var orderedModels && orderedModels?.Any() is true ? this.createOrderingCalculator.Invoke(orderedModels) is var orderingCalculator && orderingCalculator is not null ? predecessor is null ? orderingCalculator.GetLast() : orderingCalculator.GetSuccessor(predecessor) : null : null;

    /// <summary>
    /// For a location model the level counts from its own id; for other objects the first
    /// IsLocatedIn location already counts as one level, so level 1 for a device returns that
    /// location's id, while level 1 for a location returns its parent location's id.
    /// </summary>
    public IIdObject GetLocationId(IServiceObject serviceObject, int desiredParentLevel = 1) {

      // determine the location for a location model
      if (serviceObject is ILocationModel location)
        return this.GetParentLocation(location.Id, desiredParentLevel);

      using (IRepository repository = this.repositoryFactory.CreateRepository()) {
        // determine the location for all other entities - get the location of the first associated location model
        IIdObject id = repository.GetAssociatedEntities<ILocationModel>(serviceObject, QualifiedNames.Associations.IsLocatedIn)?.FirstOrDefault()?.Id;
        // When the object is not located anywhere the id is null, and GetParentLocation passes
        // that null through.
        return this.GetParentLocation(id, --desiredParentLevel);
      }
    }

    public ILocationModel GetLocation(IServiceObject serviceObject, int desiredParentLevel = 1) {
      // The id is resolved with its own repository before this one is opened to load the model.
      IIdObject locationId = this.GetLocationId(serviceObject, desiredParentLevel);
      using (IRepository repository = this.repositoryFactory.CreateRepository())
        return repository.GetById<ILocationModel>(locationId);
    }

    /// <summary>
    /// Returns the direct parent of the given location as stored in the repository.
    /// </summary>
    public ILocationModel GetLocation(ILocationModel location) {
      using (IRepository repository = this.repositoryFactory.CreateRepository())
        return repository.GetParent<ILocationModel>(location);
    }

    public IIdObject GetLocationId(IIdObject id, int desiredParentLevel = 1) {
      using (IRepository repository = this.repositoryFactory.CreateRepository()) {
        string modelId = id?.Id;
        // A null id or an id missing from the cache gives null; otherwise the service-object
        // overload does the walk and opens a second repository of its own.
        IServiceObject serviceModel = modelId != null ? repository.GetCachedModelById<IServiceObject>(modelId) : null;
        return serviceModel != null ? this.GetLocationId(serviceModel, desiredParentLevel) : null;
      }
    }

    public IEnumerable<IServiceObject> GetAssociatedItems(ILocationModel location) {
      using (IRepository repository = this.repositoryFactory.CreateRepository()) {

        // determine all items associated with a location model
        IEnumerable<IServiceObject> associatedModels = GetAssociatedItems(repository, location, LocationService.AssociationNames);

        // determine all child collection items of the child collection
        IEnumerable<IServiceObject> childModels = repository.GetChildCollection<IServiceObject>(location, QualifiedName.Location)?.ToArray() ?? Array.Empty<IServiceObject>();

        // Materialized before the repository is disposed, with direct associations first and child
        // collection items after.
        return associatedModels.Concat(childModels).ToArray();
      }
    }

    public IEnumerable<IServiceObject> GetAssociatedItems(ILocationModel location, params QualifiedName[] associationTypes) {
      using (IRepository repository = this.repositoryFactory.CreateRepository())
        return GetAssociatedItems(repository, location, associationTypes).ToArray();
    }

    /// <summary>
    /// Concatenates the entities of each association type in the given order; an entity linked
    /// through several associations appears once per link.
    /// </summary>
    private IEnumerable<IServiceObject> GetAssociatedItems(IRepository repository, ILocationModel location, params QualifiedName[] associationTypes) => 
      associationTypes.SelectMany(associationName => repository.GetAssociatedEntities<IOrderedModel>(location, associationName));

    /// <summary>
    /// Each step lowers the level by one; when the parent is not a location the id stays unchanged,
    /// so the walk stops at the topmost location. Example: level 2 from location A whose parent B
    /// is a location but whose grandparent is not gives B.
    /// </summary>
    private IIdObject GetParentLocation(IIdObject locationId, int desiredParentLevel) {
      return desiredParentLevel is 0
        ? locationId
        : GetParentLocation(this.ParentIsLocation(locationId) ? locationId?.GetParentIdObject() : locationId, --desiredParentLevel);
    }

    /// <summary>
    /// Checks whether the parent id lies in a collection whose qualified name equals Location,
    /// parsing that name through the type converter.
    /// </summary>
    private bool ParentIsLocation(IIdObject id) {
      return QualifiedName.Location.Equals(
        LocationService.QualifiedNameConverter.ConvertFromString(id?.GetParentIdObject()?.GetQualifiedNameOfParentCollection())
      );
    }

    private IEnumerable<IOrderedModel> GetOrderedModels(IRepository repository, ILocationModel location) {
      IEnumerable<IOrderedModel> orderedModels =
        LocationService.AssociationNames.SelectMany(associationName => repository.GetAssociatedEntities<IOrderedModel>(location, associationName)).Concat(
        repository.GetChildCollection<IOrderedModel>(location, QualifiedName.Location));
      // Returned as an array so the ordering calculator and the Id lookup work on one fixed
      // snapshot.
      return orderedModels.ToArray();
    }

    /// <summary>
    /// Uniqueness is project-wide: it gathers the logical names of every location reachable
    /// recursively from the project's entry point collection, and First throws when the project has
    /// none.
    /// </summary>
    private string GetUniqueLogicalName(IRepository repository, ILocationModel parent, IGdsObject newInstance) {
      IProjectModel projectModel = repository.GetParent<IProjectModel>(parent);
      ILocationModel entryPoint = repository.GetChildCollection<ILocationModel>(projectModel, QualifiedName.Location).First(m => m.Type.Equals(TypedElementTypeEnum.Location) && m.SubType.Equals(TypedElementSubTypeEnum.Collection));
      HashSet<string> alreadyUsedLogicalNames = new HashSet<string>(repository.GetTypedElementsRecursive(entryPoint).OfType<ILocationModel>().Select(c => c.LogicalName));

      return this.propertyValidator.CreateLogicalName(alreadyUsedLogicalNames, newInstance.LogicalName);
    }
  }
}
