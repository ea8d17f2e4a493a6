/*
 * Keeps the visualization editor's menu trees, their profiles and their links to channel views and
 * building structures in a configuration repository. Public methods open their own short-lived
 * repository from the factory. Write methods stage their creates, updates, deletes and association
 * changes through private helpers and then call SaveChanges with a change-log key and a localized
 * label. MenuItem trees from the editor become MenuElementItem models whose ids are new children
 * of the parent's ItemList collection. Stored elements are read back into MenuItem trees sorted by
 * Index, each with a MenuItemNotifier attached. Association links are looked up through the data
 * model hierarchy and the object cache rather than through the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Associations;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Cache;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.CoreObjects;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Models;
using Sollemex.VisuModule.Editor.Preview;
using Sollemex.VisuModule.Editor.Types;
using Sollemex.VisuModule.Editor.Utility;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Sollemex.VisuModule.Editor.Operations
{
    public class VisualizationEditorService : IVisualizationEditorService
    {
        /// <summary>
        /// Supplies the opened project, which is where GetVisualizationRootModel starts its search
        /// for the visualization root.
        /// </summary>
        private readonly ICurrentProjectProvider currentProjectProvider;
        /// <summary>
        /// Each public call creates a fresh repository here and disposes it before returning, so no
        /// repository state is carried from one call to the next.
        /// </summary>
        private readonly IRepositoryFactory repositoryFactory;
        /// <summary>
        /// Used only to find the association links of a menu element; the repository is not
        /// consulted for that lookup.
        /// </summary>
        private readonly IObjectCacheFacade objectCacheFacade;
        /// <summary>
        /// Resolves the association definition for an object id and qualified name, which is the
        /// first step of every link lookup.
        /// </summary>
        private readonly IDataModelHierarchy dataModelHierarchy;

        /// <summary>
        /// Supplies the text that SaveMenuElementItems wraps in a LocalizationElement for its
        /// change-log entry. Every Operation member has an entry, so indexing with a defined value
        /// finds text. For example, Operation.Move yields "Moving".
        /// </summary>
        private static readonly IDictionary<Operation, string> OperationToText = new Dictionary<Operation, string>
            {
                {Operation.Copy, "Copy"},
                {Operation.Move, "Moving"},
                {Operation.Regenerate, "Regenerate"},
                {Operation.Reorder, "Reordering"},
                {Operation.Sync, "Synchronization"},
            };

        /// <summary>
        /// Names the kind of batch edit passed to SaveMenuElementItems; its only effect is to
        /// select the change-log text.
        /// </summary>
        public enum Operation
        {
            Move = 0,
            Copy = 1,
            Reorder = 2,
            Sync = 3,
            Regenerate = 4
        }

        public VisualizationEditorService(ICurrentProjectProvider currentProjectProvider, IRepositoryFactory repositoryFactory, IObjectCacheFacade objectCacheFacade, IDataModelHierarchy dataModelHierarchy)
        {
            this.currentProjectProvider = currentProjectProvider;
            this.repositoryFactory = repositoryFactory;
            this.objectCacheFacade = objectCacheFacade;
            this.dataModelHierarchy = dataModelHierarchy;
        }

        /// <summary>
        /// Links the element to a channel view under ChannelViews and saves. An existing
        /// ChannelViews link of the element is deleted first.
        /// </summary>
        public void Associate(IMenuElementItem menuElementItem, IChannelView channelView)
        {
            Associate(menuElementItem, channelView, QualifiedName.ChannelViews);
        }

        /// <summary>
        /// Returns null when the element has no ChannelViews link.
        /// </summary>
        public IChannelView GetAssociatedChannelView(IMenuElementItem menuElementItem)
        {
            return GetAssociatedModel<IChannelView>(menuElementItem, QualifiedName.ChannelViews);
        }

        /// <summary>
        /// Follows the TypedElementAndVisuMenuItemsAssociation link and returns null when the
        /// element has none.
        /// </summary>
        public ITypedElementModel GetAssociatedBuildingStructure(IMenuElementItem menuElementItem)
        {
            return GetAssociatedModel<ITypedElementModel>(menuElementItem, QualifiedName.TypedElementAndVisuMenuItemsAssociation);
        }

        /// <summary>
        /// Any earlier building-structure link of the element is replaced, and the change is saved
        /// at once.
        /// </summary>
        public void Associate(IMenuElementItem menuElementItem, ILocationModel buildingModel)
        {
            Associate(menuElementItem, buildingModel, QualifiedName.TypedElementAndVisuMenuItemsAssociation);
        }

        /// <summary>
        /// Removes one link per call. The ChannelViews link is tried first, and the
        /// building-structure link is tried only when no channel view link exists. An element that
        /// has both therefore loses only its channel view link on the first call.
        /// </summary>
        public void DeleteAssociation(IMenuElementItem menuElementItem)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                var qualifiedName = QualifiedName.ChannelViews;
                var associationLink = GetAssociationLink(menuElementItem, qualifiedName);
                if (associationLink == null)
                {
                    // The name is reassigned so that the change-log key below names the kind of
                    // link that was actually removed, for example the key ending in
                    // TypedElementAndVisuMenuItemsAssociation.
                    qualifiedName = QualifiedName.TypedElementAndVisuMenuItemsAssociation;
                    associationLink = GetAssociationLink(menuElementItem, qualifiedName);
                }
                // When neither link exists, nothing is deleted and SaveChanges is not called.
                if (associationLink != null)
                {
                    repository.DeleteAssociation(associationLink.Id);
                    repository.SaveChanges(string.Format("ChangeLogVisualizationEditorServiceMenuElementItemAssociate{0}", qualifiedName));
                }
            }
        }

        /// <summary>
        /// Opens a repository just for this lookup. The model is loaded before that repository is
        /// disposed.
        /// </summary>
        public T GetAssociatedModel<T>(IMenuElementItem menuElementItem, QualifiedName qualifiedName) where T : class
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                return GetAssociatedModel<T>(repository, menuElementItem, qualifiedName);
            }
        }

        /// <summary>
        /// The private overload first deletes an existing link with the same name and then creates
        /// the new one. The single save commits both steps, with a log key such as
        /// ChangeLogMenuElementItemAssociateChannelViews.
        /// </summary>
        public void Associate(IMenuElementItem menuElementItem, IServiceObject withModel, QualifiedName qualifiedName)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                Associate(repository, menuElementItem, withModel, qualifiedName);
                repository.SaveChanges($"ChangeLogMenuElementItemAssociate{qualifiedName}");
            }
        }

        /// <summary>
        /// Writes each item back over its stored element by Id, and also writes descendants when
        /// recursive is true. No associations are created or removed here. The log label is
        /// "Reordering" whatever the change was.
        /// </summary>
        public void SaveMenuElementItem(IEnumerable<MenuItem> menuItems, bool recursive = false)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                PrepareMenuElementItemStructure(UpdateMenuElementItemStructureChilds, repository, menuItems, recursive);
                repository.SaveChanges("ChangeLogVisualizationEditorServiceMenuElementItemsUpdate", true, new LocalizationElement("Reordering"));
            }
        }

        /// <summary>
        /// Stages updates, then inserts, then deletes, all in one repository, and commits them with
        /// a single save. Updates and inserts walk whole subtrees, while deletes are staged only
        /// for the listed items. Null or empty lists are skipped. For example, forUpdate = null,
        /// forInsert = [a] and forDelete = [b] stage the creation of a and its descendants plus the
        /// deletion of b, logged as "Synchronization".
        /// </summary>
        public void SaveMenuElementItems(IEnumerable<MenuItem> forUpdate = null, IEnumerable<MenuItem> forInsert = null, IEnumerable<MenuItem> forDelete = null, Operation operation = Operation.Sync)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                PrepareMenuElementItemStructure(UpdateMenuElementItemStructureChilds, repository, forUpdate, recursive: true);
                PrepareMenuElementItemStructure(CreateMenuElementItemStructureChilds, repository, forInsert, recursive: true);
                PrepareMenuElementItemStructure(DeleteMenuElementItemStructureChilds, repository, forDelete);
                repository.SaveChanges("ChangeLogVisualizationEditorServiceMenuElementItemsUpdate", true, new LocalizationElement(OperationToText[operation]));
            }
        }
      
        /// <summary>
        /// Moves one item by deleting its element at the current Id and creating a new element
        /// under menuItem.Parent's ItemList. The element therefore gets a new id, and its
        /// association is recreated from AssociationTargetId. Only this item is recreated, not its
        /// Children.
        /// </summary>
        public void InsertAndDeleteMenuElementItem(MenuItem menuItem)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                PrepareForInsertAndDeleteMenuElementItem(repository,menuItem);
                repository.SaveChanges("ChangeLogVisualizationEditorServiceMenuElementItemsMove", true,new LocalizationElement("Moving"));
            }
        }

        /// <summary>
        /// Stages the same delete-and-recreate move for every item in turn and commits them all
        /// with one save.
        /// </summary>
        public void InsertAndDeleteMenuElementItem(IEnumerable<MenuItem> menuItems)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                foreach (var menuItem in menuItems)
                {
                    PrepareForInsertAndDeleteMenuElementItem(repository, menuItem);
                }
                repository.SaveChanges("ChangeLogVisualizationEditorServiceMenuElementItemsMove", true, new LocalizationElement("Moving"));
            }
        }

        public void CreateMenuElementItemsIntoNewProfile(string profileName, MenuItem item)
        {
            Guard.IsNull(item);

            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                // The profile id is made as a new child of the root's Profiles collection.
                var rootModel = GetVisualizationRootModel(repository);
                var visuProfile = CreateVisuProfileModel(rootModel, profileName);

                // The profile is created before the tree because the ids of the top menu elements
                // are derived from the profile's id.
                repository.Create(visuProfile);

                CreateMenuElementItemStructure(repository, visuProfile, item);

                repository.SaveChanges("ChangeLogVisualizationEditorServiceProfileWithMenuElementItemsCreate", true, new LocalizationElement(profileName));
            }
        }

        /// <summary>
        /// Replaces a profile's menu tree. The profile fields are updated, the profile's current
        /// ItemList children are deleted, and the tree is recreated from item with new ids.
        /// Everything is committed in one save labelled with the profile name.
        /// </summary>
        public void UpdateMenuElementItems(VisuProfile visuProfile, MenuItem item)
        {
            Guard.IsNull(visuProfile);
            Guard.IsNull(item);

            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                UpdateProfile(repository, visuProfile);

                // Only the profile's direct ItemList children are fetched and deleted here.
                var currentMenuElementItems = GetMenuElementItems(repository, visuProfile);

                foreach (var currentMenuElementItem in currentMenuElementItems)
                {
                    repository.Delete(currentMenuElementItem);
                }

                CreateMenuElementItemStructure(repository, visuProfile, item);

                repository.SaveChanges("ChangeLogVisualizationEditorServiceProfileUpdate", true, new LocalizationElement(visuProfile.Name));
            }
        }

        /// <summary>
        /// Builds the editor tree from the first element in the profile's ItemList; any further
        /// top-level elements are ignored. Returns null when the profile has no elements.
        /// </summary>
        public MenuItem GetMenuItem(VisuProfile parentProfile)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                var collection = repository.GetChildCollection<IMenuElementItem>(parentProfile, QualifiedName.ItemList);

                if (!collection.Any())
                    return null;

                // First is taken in the collection's own order, not by Index.
                IMenuElementItem child = collection.First();
                return CreateMenuItem(repository, child, repository.GetChildCollection<IMenuElementItem>(child, QualifiedName.ItemList));
            }
        }
   
        public IEnumerable<VisuProfile> GetProfiles()
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                VisuEditorModel rootModel = GetVisualizationRootModel(repository);

                // The collection is obtained through a repository that is disposed when this
                // method returns.
                return repository.GetChildCollection<VisuProfile>(rootModel, QualifiedName.Profiles);
            }
        }

        /// <summary>
        /// The null guard runs after the repository is created, and the profile name becomes the
        /// change-log label.
        /// </summary>
        public void DeleteProfile(VisuProfile profile)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                Guard.IsNull(profile);
                repository.Delete(profile);
                repository.SaveChanges("ChangeLogVisualizationEditorServiceProfileDelete", true,
                    new LocalizationElement(profile.Name));
            }
        }

        /// <summary>
        /// Creates one element, together with its association, under parentId and saves it.
        /// menuItem.Id is set to the new id along the way.
        /// </summary>
        public void CreateMenuElementItem(MenuItem menuItem, IIdObject parentId)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                var menuElementItem = CreateMenuElementItemWithAssociationInRepository(repository, menuItem, parentId);
                repository.SaveChanges("ChangeLogVisualizationEditorServiceMenuElementItemNewMenuElementItem", true, new LocalizationElement(menuItem.Name));
                
                // Reload the object from the repository after saving
                menuElementItem = repository.GetById<IMenuElementItem>(menuElementItem.Id);

                // The notifier watches the reloaded element and that element's ItemList children.
                AttachNotifier(menuItem, repository, menuElementItem);
            }
        }

     
        /// <summary>
        /// Opens a repository only to read the element's child collection for the notifier; nothing
        /// is saved.
        /// </summary>
        public void AttachNotifier(MenuItem menuItem, IMenuElementItem elementItem)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                AttachNotifier(menuItem, repository, elementItem);
            }
        }

        /// <summary>
        /// Writes the given model as it is, with its Name as the change-log label.
        /// </summary>
        public void UpdateMenuElementItem(IMenuElementItem menuElementItem)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                repository.Update(menuElementItem);
                repository.SaveChanges("ChangeLogVisualizationEditorServiceMenuElementItemUpdate", true,
                    new LocalizationElement(menuElementItem.Name));
            }
        }

        public IMenuElementItem GetMenuElementItemById(IIdObject id)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                return repository.GetById<IMenuElementItem>(id);
            }
        }

        /// <summary>
        /// Recomputes the target from the stored links and writes it onto item without saving it.
        /// Element types other than BuildingStructure and ChannelView get null.
        /// </summary>
        public IIdObject ReloadAssociationTargetId(IMenuElementItem item)
        {
            using (IRepository repository = repositoryFactory.CreateRepository())
            {
                IIdObject targetId = GetAssociationTargetId(repository, item);
                item.AssociationTargetId = targetId;
                return targetId;
            }
        }

        /// <summary>
        /// The notifier receives the stored element, the editor item, the element's ItemList child
        /// collection and this service.
        /// </summary>
        private void AttachNotifier(MenuItem menuItem, IRepository repository, IMenuElementItem elementItem)
        {
            var notifierContext = repository.GetChildCollection<IMenuElementItem>(elementItem, QualifiedName.ItemList);
            menuItem.Notifier = new MenuItemNotifier(elementItem, menuItem, notifierContext, this);
        }
        
        /// <summary>
        /// Only stages the deletion; the caller saves. The link is found through the cache
        /// whichever repository is passed in.
        /// </summary>
        private void DeleteAssociation(IMenuElementItem menuElementItem, IRepository repository, QualifiedName qualifiedName)
        {
            IAssociationLink associationLink = GetAssociationLink(menuElementItem, qualifiedName);

            if (associationLink != null)
            {
                repository.DeleteAssociation(associationLink.Id);
            }
        }

        /// <summary>
        /// Finds the link in two steps. The hierarchy first gives the association definition for
        /// the element's id and name. The cache then lists the links of that definition that touch
        /// the element. Returns null when there is no definition or no matching link, and takes the
        /// first link when there are several.
        /// </summary>
        private IAssociationLink GetAssociationLink(IMenuElementItem menuElementItem, QualifiedName qualifiedName)
        {
            var association = GetAssociation(menuElementItem, qualifiedName);

            if (association == null)
            {
                return null;
            }

            objectCacheFacade.GetAssociationCollection<IServiceObject>(menuElementItem, qualifiedName);

            var matchingAssociationLinks = objectCacheFacade.GetMatchingAssociationLinks(association, menuElementItem.Id).ToList();

            return matchingAssociationLinks.FirstOrDefault();
        }

        private IUnidirectionalAtomAssociationLink GetAssociation(IServiceObject datapointView, QualifiedName qualifiedName)
        {
            return dataModelHierarchy.GetAssociation(datapointView.Id, qualifiedName);
        }

        private VisuProfile CreateVisuProfileModel(VisuEditorModel parentModel, string profileName)
        {
            // Builds the URI of the root's Profiles collection; CreateNewId then makes a fresh id
            // inside it, so the profile is new and not yet stored.
            var uri = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(parentModel.Id.UriString, QualifiedName.Profiles);
            return new VisuProfile(Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.CreateNewId(uri)) { Name = profileName };
        }

        /// <summary>
        /// Walks from the opened project to its Applications, takes the first one of type MetaInfo,
        /// and returns that application's first VisuEditor child. FirstOrDefault yields null where
        /// a step finds nothing.
        /// </summary>
        private VisuEditorModel GetVisualizationRootModel(IRepository repository)
        {
            var opendProject = currentProjectProvider.GetCurrentOpenedProject();
            var applicationRoots = repository.GetChildCollection<ApplicationModel>(opendProject, QualifiedName.Applications);
            var metaInfoRoot = applicationRoots.FirstOrDefault(a => a.Type == ApplicationType.MetaInfo);
            var rootModel = repository.GetChildCollection<VisuEditorModel>(metaInfoRoot, QualifiedName.VisuEditor).FirstOrDefault();
            return rootModel;
        }

        /// <summary>
        /// Creates the top element under the profile, then its descendants depth first. Each
        /// created element is the parent of its children, so their ids nest.
        /// </summary>
        private void CreateMenuElementItemStructure(IRepository repository, VisuProfile parentProfile, MenuItem item)
        {
            IMenuElementItem menuElementItem =
                CreateMenuElementItemWithAssociationInRepository(repository, parentProfile, item);

            foreach (MenuItem child in item.Children)
            {
                CreateMenuElementItemStructureChilds(repository, menuElementItem, child);
            }
        }

        /// <summary>
        /// Recursion depth equals the depth of the MenuItem tree below this item.
        /// </summary>
        private void CreateMenuElementItemStructureChilds(IRepository repository, IServiceObject parent, MenuItem menuItem)
        {
            IMenuElementItem child =
                CreateMenuElementItemWithAssociationInRepository(repository, parent, menuItem);

            foreach (MenuItem grandChild in menuItem.Children)
            {
                CreateMenuElementItemStructureChilds(repository, child, grandChild);
            }
        }

        /// <summary>
        /// Overload for a bare parent id, used when inserting a single element.
        /// </summary>
        private IMenuElementItem CreateMenuElementItemWithAssociationInRepository(IRepository repository, MenuItem menuItem, IIdObject parentId)
        {
            Guard.IsNull(menuItem);
            Guard.IsNull(parentId);

            IMenuElementItem menuElementItemModel = CreateMenuElementItemModelForInsert(parentId, menuItem);
            // The element is created before its association because the link URI in Associate is
            // built from the element's id.
            repository.Create(menuElementItemModel);

            CreateAssociation(repository, menuElementItemModel);

            return menuElementItemModel;
        }

        /// <summary>
        /// Makes the id from the parent's id; CreateMenuElementItemModel then also overwrites
        /// menuItem.Id with it.
        /// </summary>
        private IMenuElementItem CreateMenuElementItemModelForInsert(IIdObject parent, MenuItem menuItem)
        {
            Guard.IsNull(menuItem);

            var id = CreateId(parent);
            return CreateMenuElementItemModel(id, menuItem);
        }

        private IMenuElementItem CreateMenuElementItemWithAssociationInRepository(IRepository repository, IServiceObject parent, MenuItem menuItem)
        {
            IMenuElementItem menuElementItemModel = CreateMenuElementItemModelForInsert(parent, menuItem);

            repository.Create(menuElementItemModel);

            CreateAssociation(repository, menuElementItemModel);

            return menuElementItemModel;
        }

        private IIdObject CreateId<T>(T parentObject) where T : IServiceObject
        {
            return CreateId(parentObject.Id);
        }

        /// <summary>
        /// Places the new id inside the parent's ItemList child collection, so elements nest under
        /// their parent element or profile.
        /// </summary>
        private IIdObject CreateId(IIdObject parentObjectId)
        {
            var uri = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.GetChildCollectionUri(parentObjectId.UriString, QualifiedName.ItemList);
            return Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IdObject.CreateNewId(uri);
        }

        private IMenuElementItem CreateMenuElementItemModelForInsert(IServiceObject parent, MenuItem menuItem)
        {
            Guard.IsNull(menuItem);

            IIdObject id = CreateId(parent);
            return CreateMenuElementItemModel(id, menuItem);
        }

        /// <summary>
        /// Reuses the item's current Id so that Update and Delete reach the stored element; the Id
        /// must already be set.
        /// </summary>
        private IMenuElementItem CreateMenuElementItemModelForUpdate(MenuItem menuItem)
        {
            return CreateMenuElementItemModel(menuItem.Id, menuItem);
        }

        /// <summary>
        /// Copies the editor fields into a new model. Type is derived from the item, and it later
        /// decides which association is made.
        /// </summary>
        private IMenuElementItem CreateMenuElementItemModel(IIdObject id, MenuItem menuItem)
        {
            Guard.IsNull(menuItem);

            IMenuElementItem model = new MenuElementItem(id)
            {
                Name = menuItem.Name,
                SubType = menuItem.MenuItemType,
                Type = GetMenuElementItemTypeFromSubType(menuItem),
                AssociationTargetId = menuItem.AssociationTargetId,
                Path = menuItem.Path,
                Index = menuItem.Index,
                UserModified = menuItem.UserModified,
                LinkId = menuItem.LinkId,
            };

            // Side effect: the editor item now carries the model's id. For inserts, this lets
            // children compute Parent.Id from the new element when their Parent is this same item.
            menuItem.Id = id;

            return model;
        }

        /// <summary>
        /// Children are sorted by ascending Index, and each child's own subtree is built
        /// recursively through CreateMenuItem.
        /// </summary>
        private IEnumerable<MenuItem> CreateMenuItemChildren(IRepository repository, IMenuElementItem parent)
        {
            List<MenuItem> result = new List<MenuItem>();

            var elementItemCollection =repository.GetChildCollection<IMenuElementItem>(parent, QualifiedName.ItemList);
            result.AddRange(elementItemCollection.Select(child => new
            {
                child,
                index = child.Index
            }).OrderBy(a => a.index).Select(a => CreateMenuItem(repository, a.child,repository.GetChildCollection<IMenuElementItem>(a.child,QualifiedName.ItemList))));
            return result;
        }

        /// <summary>
        /// The association target is recomputed from the stored links and the children are built
        /// before the item is constructed. The notifier is bound to the child collection passed in
        /// by the caller.
        /// </summary>
        private MenuItem CreateMenuItem(IRepository repository, IMenuElementItem child, Selsatia.Sollemex.Universal.Collections.IObservableCollection<IMenuElementItem> childCollection)
        {
            MenuItem menuItem = new MenuItem(child.Id, GetAssociationTargetId(repository, child), child.Name, CreateMenuItemChildren(repository, child), child.SubType, child.Path)
            {
                Index = child.Index,
                UserModified = child.UserModified,
                LinkId = child.LinkId,
            };
            menuItem.Notifier = new MenuItemNotifier(child, menuItem, childCollection, this);

            return menuItem;
        }

        /// <summary>
        /// Checks run in order: IsChannel gives ChannelView before IsTrade or MenuItemType is
        /// looked at. Place, SubPlace and AreaSwitch give BuildingStructure, SubMenu gives Folder,
        /// and everything else gives MenuItem.
        /// </summary>
        private MenuElementItemType GetMenuElementItemTypeFromSubType(MenuItem item)
        {
            if (item.IsChannel)
            {
                return MenuElementItemType.ChannelView;
            }
            if (item.IsTrade)
            {
                return MenuElementItemType.MenuItem;
            }

            if (item.MenuItemType == MenuItemTypes.Place ||
                item.MenuItemType == MenuItemTypes.SubPlace ||
                item.MenuItemType == MenuItemTypes.AreaSwitch)
            {
                return MenuElementItemType.BuildingStructure;
            }
            
            if (item.MenuItemType == MenuItemTypes.SubMenu)
            {
                return MenuElementItemType.Folder;
            }

            return MenuElementItemType.MenuItem;
        }

        /// <summary>
        /// Rebuilds the model from the editor item and writes it with Update, then visits the
        /// descendants only when recursive is true.
        /// </summary>
        private void UpdateMenuElementItemStructureChilds(IRepository repository, MenuItem menuItem, bool recursive)
        {
            IMenuElementItem child = CreateMenuElementItemModelForUpdate(menuItem);
            repository.Update(child);
            if (recursive)
            {
                foreach (MenuItem grandChild in menuItem.Children)
                {
                    UpdateMenuElementItemStructureChilds(repository, grandChild, true);
                }
            }
        }

        /// <summary>
        /// Requires menuItem.Parent with an Id. The item's Id is replaced with the new one before
        /// its children are visited, so a recursive child's Parent.Id already points at the new
        /// element.
        /// </summary>
        private void CreateMenuElementItemStructureChilds(IRepository repository, MenuItem menuItem, bool recursive)
        {
            IMenuElementItem child = CreateMenuElementItemModelForInsert(menuItem.Parent.Id, menuItem);
            repository.Create(child);
            CreateAssociation(repository, child);
            if (recursive)
            {
                foreach (MenuItem grandChild in menuItem.Children)
                {
                    CreateMenuElementItemStructureChilds(repository, grandChild, true);
                }
            }
        }

        /// <summary>
        /// Stages the deletion of the element at the item's current Id.
        /// </summary>
        private void DeleteMenuElementItemStructureChilds(IRepository repository, MenuItem menuItem, bool recursive = false)
        {
            IMenuElementItem child = CreateMenuElementItemModelForUpdate(menuItem);
            repository.Delete(child);
        }

        private void UpdateProfile(IRepository repository, VisuProfile visuProfile)
        {
            repository.Update(visuProfile);
        }

        private IEnumerable<IMenuElementItem> GetMenuElementItems(IRepository repository, VisuProfile profile)
        {
            var collection = repository.GetChildCollection<IMenuElementItem>(profile, QualifiedName.ItemList);

            return collection;
        }
      
        /// <summary>
        /// No link is made when AssociationTargetId is null or no object with that id is found.
        /// Otherwise BuildingStructure elements are linked under
        /// TypedElementAndVisuMenuItemsAssociation and ChannelView elements under ChannelViews.
        /// Other types get no link even when they have a target.
        /// </summary>
        private void CreateAssociation(IRepository repository, IMenuElementItem item)
        {
            if (item.AssociationTargetId == null)
            {
                return;
            }

            var withModel = repository.GetById<IServiceObject>(item.AssociationTargetId);

            if (withModel != null)
            {
                switch (item.Type)
                {
                    case MenuElementItemType.BuildingStructure:
                        Associate(repository, item, withModel, QualifiedName.TypedElementAndVisuMenuItemsAssociation);
                        break;
                    case MenuElementItemType.ChannelView:
                        Associate(repository, item, withModel, QualifiedName.ChannelViews);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// By default an existing link with the same name is deleted first, so this path leaves at
        /// most one link per name.
        /// </summary>
        private void Associate(IRepository repository, IMenuElementItem menuElementItem, IServiceObject withModel, QualifiedName qualifiedName, bool deleteOldAssociation = true)
        {
            if (deleteOldAssociation)
            {
                DeleteAssociation(menuElementItem, repository, qualifiedName);
            }

            // The link end is the element URI plus the lowercased qualified name; for example,
            // ChannelViews appends "/channelviews".
            var elementId = new Selsatia.Sollemex.Universal.Model.RestUri($"{menuElementItem.Id.Uri}/{qualifiedName.ToString().ToLower()}", UriKind.RelativeOrAbsolute);
            repository.CreateAssociation(withModel, elementId);
        }

        /// <summary>
        /// Finds the link, takes the id at its other end as seen from the element, and loads that
        /// object as T. Returns null when no link exists.
        /// </summary>
        private T GetAssociatedModel<T>(IRepository repository, IMenuElementItem menuElementItem, QualifiedName qualifiedName) where T : class
        {
            var associationLink = GetAssociationLink(menuElementItem, qualifiedName);

            if (associationLink == null)
            {
                return null;
            }

            IIdObject id = associationLink.GetOtherAssociationId(menuElementItem.Id);

            return repository.GetById<T>(id);
        }

        private void PrepareForInsertAndDeleteMenuElementItem(IRepository repository, MenuItem menuItem)
        {
            // The delete model must be built first, because building the insert model overwrites
            // menuItem.Id with the new id.
            IMenuElementItem child1 = CreateMenuElementItemModelForUpdate(menuItem);
            IMenuElementItem child2 = CreateMenuElementItemModelForInsert(menuItem.Parent.Id, menuItem);
            repository.Delete(child1);
            repository.Create(child2);
            CreateAssociation(repository, child2);
        }

        /// <summary>
        /// Only BuildingStructure and ChannelView elements have targets; other types return null
        /// without any lookup.
        /// </summary>
        private IIdObject GetAssociationTargetId(IRepository repository,IMenuElementItem item)
        {
            IServiceObject associatedModel = null;
            switch (item.Type)
            {
                case MenuElementItemType.BuildingStructure:
                    associatedModel = GetAssociatedModel<IServiceObject>(repository, item, QualifiedName.TypedElementAndVisuMenuItemsAssociation);
                    break;
                case MenuElementItemType.ChannelView:
                    associatedModel = GetAssociatedModel<IServiceObject>(repository, item, QualifiedName.ChannelViews);
                    break;
            }

            if (associatedModel != null)
            {
                return associatedModel.Id;
            }
            return null;
        }

        /// <summary>
        /// Shared driver for the batch saves. Null or empty input does nothing; otherwise the
        /// function runs on each listed item with the flag, and any recursion happens inside the
        /// function.
        /// </summary>
        private void PrepareMenuElementItemStructure(Action<IRepository, MenuItem, bool> preparationFunction, IRepository repository, IEnumerable<MenuItem> menuItems, bool recursive = false)
        {
            if(menuItems == null || !menuItems.Any())
                return;

            foreach (var menuItem in menuItems)
            {
                preparationFunction(repository, menuItem, recursive);
            }
        }
    }
}
