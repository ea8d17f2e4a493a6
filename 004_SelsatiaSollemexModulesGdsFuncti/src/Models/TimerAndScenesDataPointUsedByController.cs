/*
 * Finds which functional channels on the physical devices refer to a data point, and removes or
 * redirects those references; nested classes do the same removal for function scenes and data
 * point views. Channels are read through a service from the factory for each device the provider
 * returns. GetUsingObjects and both RemoveDataPointReferences overloads refill the shared
 * allChannels list before the private scan reads it, so that scan must not run before a refill.
 * ReplaceReference rewrites matching references in place and hands each affected channel to the
 * repository. The function scene provider collects scenes from every device's channels, and the
 * scene controller updates only scenes that lost a reference.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.DeferredEventing;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Universal.Extensions;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models
{
    public class TimerAndScenesDataPointUsedByController : IDataPointUsedByController
    {
        private readonly IFunctionalChannelServiceFactory functionalChannelServiceFactory;
        private readonly IDevicesCollectionProvider allDevicesCollectionProvider;
        /// <summary>
        /// Holds the channels read by SetAllChannels and is replaced by every refill. It stays null
        /// until the first refill, and GetUsingObjectsOfAllChannels reads it directly.
        /// </summary>
        private IList<IChannelModel> allChannels;

        public TimerAndScenesDataPointUsedByController(IFunctionalChannelServiceFactory serviceFactory, IDevicesCollectionProvider allDevicesProvider)
        {
            allDevicesCollectionProvider = allDevicesProvider;
            functionalChannelServiceFactory = serviceFactory;
        }

        public INavigationInformation GetNavigationInformation(IDataPointModel selectedObject)
        {
            // The selector ignores which object matched. Any using IEntityModel gives navigable
            // information named after the selected object, which must also be an INamedEntity for
            // the cast. With no such match, the result is non-navigable with an empty name.
            return GetUsingObjects(selectedObject).OfType<IEntityModel>().Select(
                referencingObject =>
                    new DataPointNavigationInformation(true, ((INamedEntity) selectedObject).EntityName)).FirstOrDefault()
                   ?? new DataPointNavigationInformation(false, "");
        }

        public IEnumerable<IServiceObject> GetUsingObjects(IDataPointModel selectedObject, IRepository repo = null)
        {
            // Rereads every device's channels before each query, so the result reflects the
            // channels as they are at call time.
            SetAllChannels();
            return GetUsingObjectsOfAllChannels(selectedObject);
        }

        public IEnumerable<IDataPointModel> GetUsedObjects(IEnumerable<IDataPointModel> selectedObjects)
        {
            // Gathers channels into a local list rather than allChannels, so the shared cache is
            // left as it was.
            IList<IChannelModel> channels = new List<IChannelModel>();
            using (IFunctionalChannelService functionChannelService = functionalChannelServiceFactory.Create())
            {
                foreach (var subDevice in allDevicesCollectionProvider.GetAllPhysicalDevices())
                {
                    functionChannelService.GetAllFunctionalChannels(subDevice).Foreach(channels.Add);
                }
            }
            // The filter is lazy and runs when the caller enumerates it, but the channels were
            // already copied before the service was disposed.
            return selectedObjects.Where(dataPointModel => channels.Any(channelModel => RefersTo(channelModel, dataPointModel)));
        }

        public void RemoveDataPointReferences(
            IEnumerable<IDataPointModel> dataPointModels,
            IRepository repository)
        {
            // Reads the channels once for the whole batch instead of once per data point.
            SetAllChannels();
            foreach (IDataPointModel dataPointModel in dataPointModels)
            {
                RemoveReferences(dataPointModel, repository);
            }
        }

        public void RemoveDataPointReferences(IDataPointModel dataPointModel, IRepository repository)
        {
            SetAllChannels();
            RemoveReferences(dataPointModel, repository);
        }

        public void ReplaceReference(IDataPointModel oldReference, IDataPointModel newReference, IRepository repository)
        {
            // GetUsingObjects refills allChannels, so this loop walks a fresh list of the channels
            // that refer to the old data point.
            foreach (var functionalChannelModel in GetUsingObjects(oldReference).OfType<IChannelModel>())
            {
                ReplaceDataPointReferences(functionalChannelModel.InputDataPoints, oldReference, newReference);
                ReplaceDataPointReferences(functionalChannelModel.OutputDataPoints, oldReference, newReference);
                // The as casts give null for channels that are not scene sets or switch time sets,
                // and ReplaceDataPointReferences does nothing for a null collection.
                ReplaceDataPointReferences((functionalChannelModel as ISceneSetModel)?.SceneDataPoints, oldReference, newReference);
                ReplaceDataPointReferences((functionalChannelModel as ISwitchTimeSetModel)?.SceneDataPoints, oldReference, newReference);
                // Every channel found is passed to Update, whichever of its lists actually
                // changed.
                repository.Update(functionalChannelModel);
            }
        }

        private void RemoveReferences(IDataPointModel dataPointModel, IRepository repository)
        {
            // Removals go through a channel service created with the caller's repository.
            var channelService = this.functionalChannelServiceFactory.Create(repository);
            // The scan returns a separate list, so removing references from the channels does not
            // disturb this loop.
            foreach (var obj in this.GetUsingObjectsOfAllChannels(dataPointModel))
            {
                // Switch time sets are tested first, so a channel that is both kinds takes only
                // this branch.
                if (obj is ISwitchTimeSetModel setModel)
                {
                    channelService.RemoveSceneSetDataPoint(setModel, dataPointModel.Id.Id);
                }
                else if (obj is ISceneSetModel setModel2)
                {
                    channelService.RemoveSceneSetDataPoint(setModel2, dataPointModel.Id.Id);
                }
                // Input and output removal runs for every using channel. The cast holds because
                // the scan adds only channel models.
                channelService.RemoveInputDataPoint((IChannelModel) obj, dataPointModel.Id.Id);
                channelService.RemoveOutputDataPoint((IChannelModel) obj, dataPointModel.Id.Id);
            }
        }
        private IEnumerable<IServiceObject> GetUsingObjectsOfAllChannels(IDataPointModel dataPointModel)
        {
            List<IServiceObject> usingFunctionalChannels = new List<IServiceObject>();
            foreach (IChannelModel channelModel in allChannels)
            {
                if (RefersTo(channelModel, dataPointModel))
                {
                    usingFunctionalChannels.Add(channelModel);
                }
            }
            return usingFunctionalChannels;
        }

        private void SetAllChannels()
        {
            // A new list on each call, so channels from an earlier call never linger.
            allChannels = new List<IChannelModel>();
            using (IFunctionalChannelService channelService = functionalChannelServiceFactory.Create())
            {
                foreach (IPhysicalDeviceModel device in allDevicesCollectionProvider.GetAllPhysicalDevices())
                {
                    foreach (IChannelModel channel in channelService.GetAllFunctionalChannels(device))
                    {
                        allChannels.Add(channel);
                    }
                }
            }
        }

        private void ReplaceDataPointReferences<T>(
            IDeferredEventingObservableCollection<T> dataPointReferences,
            IDataPointModel oldReference,
            IDataPointModel newReference) where T : class, IDataPointReferenceWithValue
        {
            // Example: with references to ids A and B, replacing A by C turns the A entry into C.
            // Replacing A by B removes the A entry instead, so B is not listed twice. A null
            // collection or no A entry changes nothing.
            T dataPointRef = dataPointReferences?.FirstOrDefault(r => r.EntityId == oldReference.Id.Id);
            if (dataPointRef != null)
            {
                if (dataPointReferences.All(r => r.EntityId != newReference.Id.Id))
                {
                    dataPointRef.EntityId = newReference.Id.Id;
                }
                else
                {
                    dataPointReferences.Remove(dataPointRef);
                }
            }
        }


        private bool RefersTo(IChannelModel channelModel, IDataPointModel dataPointModel)
        {
            // Scene sets match through input or scene data points, switch time sets through scene
            // data points, and switch times and timers through output data points. && binds
            // tighter than ||, so each type test pairs with its own collection check, and a null
            // collection counts as no match.
            if (    channelModel is ISceneSetModel sceneSetModel &&
                    sceneSetModel.InputDataPoints?.Any(idp => idp.EntityId.Equals(dataPointModel.Id.Id)) == true ||
                    channelModel is ISceneSetModel sceneSetModel2 &&
                    sceneSetModel2.SceneDataPoints?.Any(sdp => ((IDataPointReferenceWithValue)sdp).EntityId.Equals(dataPointModel.Id.Id)) == true ||
                    channelModel is ISwitchTimeSetModel setModel &&
                    setModel.SceneDataPoints?.Any(sdp => ((IDataPointReferenceWithValue)sdp).EntityId.Equals(dataPointModel.Id.Id)) == true ||
                    channelModel is ISwitchTimeModel switchTimeModel &&
                    switchTimeModel.OutputDataPoints?.Any(odp => odp.EntityId.Equals(dataPointModel.Id.Id)) == true ||
                    channelModel is ITimerModel timerModel &&
                    timerModel.OutputDataPoints?.Any(odp => odp.EntityId.Equals(dataPointModel.Id.Id)) == true)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes references to data point views from every function scene the provider returns.
        /// </summary>
        internal class FunctionSceneUsedByController : IDataPointviewUsedByController
        {
            private readonly IFunctionSceneProvider functionSceneProvider;

            public FunctionSceneUsedByController(IFunctionSceneProvider functionSceneProvider)
            {
                this.functionSceneProvider = functionSceneProvider;
            }

            public void RemoveDataPointReferences(IEnumerable<IDatapointviewModel> datapointViews, IRepository repository)
            {
                foreach (var functionScene in functionSceneProvider.GetAll())
                {
                    bool hasChanges = false;
                    foreach (var datapointview in datapointViews)
                    {
                        // The non-short-circuiting |= makes RemoveReference run for every view
                        // even after one has already changed the scene.
                        hasChanges |= RemoveReference(functionScene, datapointview);
                    }

                    // With a null repository the references are still removed from the scene
                    // objects in memory, but nothing is updated.
                    if (hasChanges && repository != null)
                    {
                        repository.Update(functionScene);
                    }
                }
            }

            private static bool HasReference(IDataPointReferenceWithValue datapointReference, IDatapointviewModel datapointview)
            {
                // Matches on the identifier alone: the reference's EntityId against the view's
                // Id.Id.
                return datapointReference.EntityId == datapointview.Id.Id;
            }

            private bool RemoveReference(IFunctionSceneModel functionScene, IDatapointviewModel datapointviewModel)
            {
                // The first ToArray snapshots the matches so Remove does not alter the collection
                // while it is enumerated. The second forces every Remove to run, because Any would
                // otherwise stop at the first true. A null collection yields null, and the == true
                // comparison turns that into false.
                var removedInputs = functionScene.InputDataPoints?.Where(datapointReference => HasReference(datapointReference, datapointviewModel)).ToArray()
                                                             .Select(removeMe => functionScene.InputDataPoints.Remove(removeMe)).ToArray().Any(removed => removed) == true;
                var removedOutputs = functionScene.OutputDataPoints?.Where(datapointReference => HasReference(datapointReference, datapointviewModel)).ToArray()
                                                             .Select(removeMe => functionScene.OutputDataPoints.Remove(removeMe)).ToArray().Any(removed => removed) == true;
                var removedSceneDataPoints = functionScene.SceneDataPoints?.Where(datapointReference => HasReference(datapointReference, datapointviewModel)).ToArray()
                                                             .Select(removeMe => functionScene.SceneDataPoints.Remove(removeMe)).ToArray().Any(removed => removed) == true;
                // True when at least one of the three lists lost an entry, which tells the caller
                // to update the scene.
                return removedInputs || removedOutputs || removedSceneDataPoints;
            }

            internal interface IFunctionSceneProvider
            {
                IEnumerable<IFunctionSceneModel> GetAll();
            }
        }

        internal class FunctionSceneProvider : FunctionSceneUsedByController.IFunctionSceneProvider
        {
            private readonly IChannelService channelService;
            private readonly IDevicesCollectionProvider deviceCollection;

            public FunctionSceneProvider(IDevicesCollectionProvider deviceCollection, IChannelService channelService)
            {
                this.deviceCollection = deviceCollection;
                this.channelService = channelService;
            }

            public IEnumerable<IFunctionSceneModel> GetAll()
            {
                // ToArray reads all devices and their channels at call time, so later changes to
                // either are not reflected in the returned array.
                return deviceCollection.GetAllPhysicalDevices()
                                       .SelectMany(device => channelService.GetChannels(device))
                                       .OfType<IFunctionSceneModel>()
                                       .ToArray();
            }
        }
    }
}
