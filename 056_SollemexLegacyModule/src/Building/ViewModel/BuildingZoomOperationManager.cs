/*
 * Deletes and counts what lies inside building structure elements selected in a view. DeleteItems
 * first runs the delete commands of selected device and channel view view models. It then walks
 * each typed element's tree depth-first inside one repository, removing devices, channel views and
 * child elements before the element itself. The two GetContainedElementsCount overloads walk the
 * same tree in the same order and add devices, channel views and nested building parts into one
 * ContainedElementCount passed by ref. Device and channel view associations are wrapped by the
 * injected collection factories before they are counted or deleted.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Interfaces;
using Selsatia.Sollemex.Core.Interfaces.ViewModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.DynamicModel;
using Selsatia.Sollemex.ConfigurationServiceClient.Repository;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LegacyModule.Contracts.Building;

namespace Sollemex.LegacyModule.Building.ViewModel
{
    using System;




    public class BuildingZoomOperationManager
    {
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IDeviceViewModelCollectionFactory deviceViewModelCollectionFactory;
        private readonly IChannelViewViewModelCollectionFactory channelViewViewModelCollectionFactory;

        public BuildingZoomOperationManager(IRepositoryFactory repositoryFactory, IDeviceViewModelCollectionFactory deviceViewModelCollectionFactory, IChannelViewViewModelCollectionFactory channelViewViewModelCollectionFactory)
        {
            this.repositoryFactory = repositoryFactory;
            this.deviceViewModelCollectionFactory = deviceViewModelCollectionFactory;
            this.channelViewViewModelCollectionFactory = channelViewViewModelCollectionFactory;
        }

        /// <summary>
        /// Handles the items by kind in a fixed order: devices, then channel views, then typed
        /// elements. afterDeleteAction runs once per processed item, after its deletion. Each pass
        /// iterates a ToList snapshot, so the loop still works if afterDeleteAction removes the
        /// item from items.
        /// </summary>
        public void DeleteItems(
            ICollection<IViewModel> items, Action<IViewModel> afterDeleteAction)
        {
            // First Devices
            foreach (IDeviceViewModel element in items.OfType<IDeviceViewModel>().ToList())
            {
                element.DeleteCommand.Execute(null);
                afterDeleteAction(element);
            }

            // Then Channelviews
            foreach (IChannelViewViewModel element in items.OfType<IChannelViewViewModel>().ToList())
            {
                element.DeleteCommand.Execute(null);
                afterDeleteAction(element);
            }

            foreach (ITypedElement element in items.OfType<ITypedElement>().ToList())
            {
                // Each top-level element gets its own repository, so its whole subtree is saved as
                // one change-log entry and the repository is disposed right after the save.
                using (IRepository repo = this.repositoryFactory.CreateRepository())
                {
                    // Everything below the element is staged for deletion first, and only then the
                    // element itself.
                    this.DeleteElementWithAllSubItems(element.Model, repo);
                    repo.Delete(element.Model);
                    // The change-log entry carries the element's EntityName member as its
                    // localization argument.
                    repo.SaveChanges("ChangeLogBuildingStrucureWithSubItemsRemoved", new LocalizationElement(element.Model.GetMember("EntityName").ToString(), false));
                }

                afterDeleteAction(element);
            }
        }

        /// <summary>
        /// Only ITypedElement items are counted, and an empty collection yields all zeros. The
        /// top-level elements themselves are not added to BuildingPartCount, only their
        /// descendants. For example, an element with one channel view and two child parts of three
        /// devices each gives DeviceCount 6, ChannelViewCount 1 and BuildingPartCount 2.
        /// </summary>
        public ContainedElementCount GetContainedElementsCount(ICollection<IViewModel> items)
        {
            ContainedElementCount containedElements = new ContainedElementCount();

            foreach (ITypedElement element in items.OfType<ITypedElement>().ToList())
            {
                this.CountElementWithAllSubItems(element.Model, ref containedElements);
            }

            return containedElements;
        }

        /// <summary>
        /// Works like the view model overload, but on raw dynamic models; entries that are not
        /// IDynamicModel are skipped.
        /// </summary>
        public ContainedElementCount GetContainedElementsCount(IServiceObjectReadOnlyCollection items)
        {
            ContainedElementCount containedElements = new ContainedElementCount();

            foreach (IDynamicModel element in items.OfType<IDynamicModel>().ToList())
            {
                this.CountElementWithAllSubItems(element, ref containedElements);
            }

            return containedElements;
        }

        /// <summary>
        /// Returns null when the model has no typed-element child collection, or when that
        /// collection is not an IDynamicModelCollection, because of the as cast.
        /// </summary>
        private IDynamicModelCollection GetTypedElementsChildCollection(IDynamicModel model)
        {
            if (model.HasChildCollection(SollemexQualifiedNames.TypedElement))
            {
                IDynamicModelCollection childCollection =
                    model.GetChildCollection(SollemexQualifiedNames.TypedElement) as IDynamicModelCollection;

                return childCollection;
            }

            return null;
        }

        /// <summary>
        /// Returns default(T) when the model lacks the association or it comes back null. The
        /// callers' null checks rely on this result.
        /// </summary>
        private T GetElementsChildCollection<T>(IDynamicModel model, QualifiedName childQualifiedName, Func<IServiceObjectReadOnlyCollection, T> collectionCreator) where T : IObservableCollection
        {
            if (model.HasChildCollection(childQualifiedName))
            {
                IServiceObjectReadOnlyCollection childCollection = model.GetAssociationCollection(childQualifiedName);
                if (childCollection == null)
                {
                    return default(T);
                }

                return collectionCreator(childCollection);
            }

            return default(T);
        }

        /// <summary>
        /// Counts devices and channel views directly on this model, then recurses into child typed
        /// elements through CountTypedElementSubItems.
        /// </summary>
        private void CountElementWithAllSubItems(IDynamicModel model, ref ContainedElementCount counter)
        {
            this.CountDevicesFromTypedElement(model, ref counter);
            this.CountChanelViewsFromTypedElement(model, ref counter);
            this.CountTypedElementSubItems(model, ref counter);
        }

        private void CountTypedElementSubItems(IDynamicModel model, ref ContainedElementCount counter)
        {
            IDynamicModelCollection childModels = this.GetTypedElementsChildCollection(model);

            if (childModels == null)
            {
                return;
            }

            // All direct children are added at once before the recursion, so each nesting level
            // counts its own children exactly once.
            counter.BuildingPartCount += childModels.Count();

            foreach (IServiceObject childModel in childModels)
            {
                IDynamicModel dynModel = childModel as IDynamicModel;
                this.CountElementWithAllSubItems(dynModel, ref counter);
            }
        }

        private void CountDevicesFromTypedElement(IDynamicModel model, ref ContainedElementCount counter)
        {
            IDeviceViewModelCollection deviceCollection = this.GetElementsChildCollection(
                model,
                SollemexQualifiedNames.Device,
                coll => this.deviceViewModelCollectionFactory.Create(coll));

            if (deviceCollection == null)
            {
                return;
            }

            // The count is taken from the factory-built wrapper collection, not from the raw
            // association.
            counter.DeviceCount += deviceCollection.Count;
        }

        private void CountChanelViewsFromTypedElement(IDynamicModel model, ref ContainedElementCount counter)
        {
            IChannelViewViewModelCollection channelViewCollection = this.GetElementsChildCollection(
                model,
                SollemexQualifiedNames.ChannelView,
                coll => this.channelViewViewModelCollectionFactory.Create(coll));

            if (channelViewCollection == null)
            {
                return;
            }

            counter.ChannelViewCount += channelViewCollection.Count;
        }

        /// <summary>
        /// Uses the same order as the counting walk. Each element's devices, channel views and
        /// child elements are deleted before its caller deletes the element itself.
        /// </summary>
        private void DeleteElementWithAllSubItems(IDynamicModel model, IRepository repository)
        {
            this.DeleteDevicesFromTypedElement(model, repository);
            this.DeleteChannelViewsFromTypedElement(model, repository);
            this.DeleteTypedElementSubItems(model, repository);
        }

        private void DeleteTypedElementSubItems(IDynamicModel model, IRepository repository)
        {
            IDynamicModelCollection childModels = this.GetTypedElementsChildCollection(model);

            if (childModels == null)
            {
                return;
            }

            // Each child's subtree is deleted before the child. All deletions go into the
            // repository shared from DeleteItems, which saves them once at the end.
            foreach (IDynamicModel childModel in childModels)
            {
                this.DeleteElementWithAllSubItems(childModel, repository);
                repository.Delete(childModel);
            }
        }

        private void DeleteDevicesFromTypedElement(IDynamicModel model, IRepository repository)
        {
            IDeviceViewModelCollection deviceCollection = this.GetElementsChildCollection(
                model,
                SollemexQualifiedNames.Device,
                coll => this.deviceViewModelCollectionFactory.Create(coll));

            if (deviceCollection == null)
            {
                return;
            }

            // Drains the collection by always taking the first entry and removing it, because a
            // foreach would not allow the collection to change during the loop.
            while (deviceCollection.Any())
            {
                IDeviceViewModel deviceModel = deviceCollection.First();

                // The deletion runs against the repository passed down from DeleteItems.
                deviceModel.DeleteDevice(repository);
                // Removing the entry is what lets the while loop move on to the next device.
                deviceCollection.Remove(deviceModel);
            }
        }

        private void DeleteChannelViewsFromTypedElement(IDynamicModel model, IRepository repository)
        {
            IChannelViewViewModelCollection channelViewCollection = this.GetElementsChildCollection(
                model,
                SollemexQualifiedNames.ChannelView,
                coll => this.channelViewViewModelCollectionFactory.Create(coll));

            if (channelViewCollection == null)
            {
                return;
            }

            // Drains channel views in the same way as devices, first entry then removal, since the
            // collection changes during the loop.
            while (channelViewCollection.Any())
            {
                IChannelViewViewModel channelViewModel = channelViewCollection.First();

                channelViewModel.DeleteChannelView(repository);
                channelViewCollection.Remove(channelViewModel);
            }
        }

        /// <summary>
        /// A mutable struct, so the counting methods take it by ref. Passed by value, each
        /// recursive call would add to a copy, and the caller's totals would be lost.
        /// </summary>
        public struct ContainedElementCount
        {
            public int DeviceCount { get; set; }

            public int ChannelViewCount { get; set; }

            public int BuildingPartCount { get; set; }
        }
    }
}
