/*
 * Builds the ordered navigation requests that open the building view on a given object. The root
 * path opens either the assistant container or, outside the assistant, the current project and
 * then the KNX container. The target path climbs from the object's room through its parent
 * locations using the repository, drops the first two levels, and emits one zoom request for each
 * remaining level, with the selected id on the last one. GetNavigationRequestsToTargetWithRoot
 * chains the two paths. The target path is a lazy iterator, so the repository lookup runs only
 * when its result is enumerated.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Core.Buildings
{
    using Resources = Selsatia.Sollemex.Resources.Resources;

    public class BuildingStructureExtractor : IBuildingStructureExtractor
    {
        private readonly INavigationRequestCreator navigationRequestCreator;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly ICurrentProjectProvider currentProjectProvider;
        private readonly IObvobexMode obvobexMode;

        public BuildingStructureExtractor(INavigationRequestCreator navigationRequestCreator,
            IRepositoryFactory repositoryFactory, ICurrentProjectProvider currentProjectProvider,
            IObvobexMode obvobexMode)
        {
            this.navigationRequestCreator = navigationRequestCreator;
            this.repositoryFactory = repositoryFactory;
            this.currentProjectProvider = currentProjectProvider;
            this.obvobexMode = obvobexMode;
        }

        /// <summary>
        /// When the assistant is both supported and active, one request is returned; otherwise two,
        /// the opened project first and then the KNX container with its context tag and breadcrumb
        /// label. Only the last request carries navigationSource, and the project request passes
        /// null.
        /// </summary>
        public IEnumerable<INavigationRequest> GetNavigationRequestToBuildingRoot(string navigationSource = null)
        {
            var result = new List<INavigationRequest>();
            if (obvobexMode.AssistantIsSupported && obvobexMode.AssistantActive)
            {
                result.Add(navigationRequestCreator.CreateNavigationRequest("AssistantContainerView",
                    "MiddleRegion", null, null, false, navigationSource));
            }
            else
            {
                var currentProjectId = currentProjectProvider.GetCurrentProjectId();
                result.Add(navigationRequestCreator.CreateNavigationRequest("OpenedProject",
                    "MiddleRegion", currentProjectId, null, false, null));

                var parameters = new Dictionary<string, string>
                {
                    {"context", NavigationContextTags.GeneralBuildingsAndDevices},
                    {"breadcrumbname", Resources.KnxDevicesTileName},
                };
                result.Add(navigationRequestCreator.CreateNavigationRequest(ViewNames.KnxContainer,
                    "MiddleRegion", null, parameters, false, navigationSource));
            }

            return result;
        }

        /// <summary>
        /// The root part is built without navigationSource, and because no roomId is passed, the
        /// room is always looked up from targetId.
        /// </summary>
        public IEnumerable<INavigationRequest> GetNavigationRequestsToTargetWithRoot(IIdObject targetId,
            string navigationSource = null)
        {
            IEnumerable<INavigationRequest> navigationToRoot = this.GetNavigationRequestToBuildingRoot();
            IEnumerable<INavigationRequest> navigationTo = this.GetNavigationRequestsToTarget(targetId, null, navigationSource);

            // Concat is lazy, so the target part and its repository access run only when the
            // combined sequence is enumerated.
            return navigationToRoot.Concat(navigationTo);
        }

        /// <summary>
        /// This is an iterator, so nothing here runs until enumeration starts. When roomId is
        /// given, the room lookup is skipped and no extra parents are appended. Example: building,
        /// area, floor and room, with a device located in the room, gives [building, area, floor,
        /// room]. Skipping two yields floor with no parameters, then room with selectedId set to
        /// the device id.
        /// </summary>
        public IEnumerable<INavigationRequest> GetNavigationRequestsToTarget(IIdObject targetId,
            IIdObject roomId = null, string navigationSource = null)
        {
            var otherParents = new List<IIdObject>();
            if (roomId == null)
            {
                roomId = GetRoomId(targetId, out otherParents);
            }

            var structure = new List<IIdObject>();
            // The walk stops when GetParentIdObject returns null, which marks the top of the
            // chain.
            while (roomId != null)
            {
                //insert at the beginning as we start from the target id and go to the root building
                structure.Insert(0, roomId);
                roomId = roomId.GetParentIdObject();
            }

            // Non-location ancestors go last, topmost first, so the target's direct parent becomes
            // the final request.
            structure.AddRange(otherParents); // other parents are a kind of extension to the 'normal' structure

            // skip first 2 elements (building and starting area)
            foreach (IIdObject buildingPartId in structure.Skip(2))
            {
                // Only the element equal to the last one gets selectedId and navigationSource. A
                // structure of two or fewer elements yields nothing.
                if (buildingPartId.Equals(structure.Last()))
                {
                    var parameters = new Dictionary<string, string> { { "selectedId", targetId.Id } };
                    // Final target should be added to the query
                    if (obvobexMode.AssistantRunning)
                    {
                        yield return
                            navigationRequestCreator.CreateNavigationRequest(ViewNames.BuildingZoomView,
                                "AssistantConfigureComponentsAndConsumerBuilding", buildingPartId, parameters,
                                false, navigationSource);
                    }
                    else
                    {
                        yield return
                            navigationRequestCreator.CreateNavigationRequest(ViewNames.BuildingZoomView,
                                "KnxContentRegion", buildingPartId, parameters, false, navigationSource);
                    }
                }
                else
                {
                    // Intermediate levels carry no parameters and no source, and they always use
                    // the KNX content region, even while the assistant is running.
                    var request = navigationRequestCreator.CreateNavigationRequest(ViewNames.BuildingZoomView,
                        "KnxContentRegion", buildingPartId, null, false, null);
                    yield return request;
                }
            }
        }

        /// <summary>
        /// A target that is itself a location yields its parent location, so the target appears
        /// only as selectedId. Otherwise a direct IsLocatedIn location is used, and only when there
        /// is none are the ancestors searched and otherParents filled. SingleOrDefault throws if
        /// more than one location is associated.
        /// </summary>
        private IIdObject GetRoomId(IIdObject targetId, out List<IIdObject> otherParents)
        {
            using (var repo = this.repositoryFactory.CreateRepository())
            {
                var target = repo.GetById<IServiceObject>(targetId);
                {
                    var location = target as ILocationModel;

                    otherParents = new List<IIdObject>();
                    if (location == null)
                    {
                        var parentLocation =
                            repo.GetAssociatedEntities<ILocationModel>(target, QualifiedNames.Associations.IsLocatedIn).SingleOrDefault();

                        if (parentLocation != null)
                        {
                            //only target is coming from another parent
                            return parentLocation.Id;
                        }
                        else
                        {
                            //we have to search more above the parents, until we find a location parent
                            return GetParentLocationID(target, repo, out otherParents);
                        }

                    }
                    return repo.GetParent<ILocationModel>(location).Id;
                }
            }
        }
        /// <summary>
        /// Climbs with GetParent until an ancestor has an IsLocatedIn location, inserting each
        /// visited id at index 0. Example: target T under P1 under P2, with only P2 located in room
        /// R, gives otherParents [P2, P1] and returns R. The loop has no other exit.
        /// </summary>
        private IIdObject GetParentLocationID(IServiceObject target, IRepository repo, out List<IIdObject> otherParents)
        {
            ILocationModel parentLocation = null;
            IServiceObject currentTarget = target;
            otherParents = new List<IIdObject>();
            while (parentLocation == null)
            {
                currentTarget = repo.GetParent<IServiceObject>(currentTarget);
                otherParents.Insert(0, currentTarget.Id);
                parentLocation = repo.GetAssociatedEntities<ILocationModel>(currentTarget, QualifiedNames.Associations.IsLocatedIn).SingleOrDefault();
            }
            return parentLocation.Id;
        }
    }
}
