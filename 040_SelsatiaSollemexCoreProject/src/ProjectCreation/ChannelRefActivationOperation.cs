/*
 * Activates channel references on created components so that they point at created channels.
 * Connection data is read from each device's components and their direct subcomponents, and the
 * component and channel ids are resolved against the created objects. For each resolved pair, the
 * first disabled channel reference whose type matches the channel is chosen and checked against
 * the component's host conditions. Its parameters are then adapted and it is linked to the
 * channel. All changes are saved in one call at the end. The returned map holds, keyed by source
 * id, the channel references whose entry carried parameters and a positive id.
 */
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Universal.Extensions;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using IParameter = Selsatia.Sollemex.Core.Contracts.ProjectCreation.IParameter;

namespace Selsatia.Sollemex.Core.Project.ProjectCreation
{
    public class ChannelRefActivationOperation : IChannelRefActivationOperation
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(ChannelRefActivationOperation));

        private readonly IChannelRefService channelRefService;

        private readonly IParameterAdaptionOperation parameterAdaptionOperation;

        private readonly IParameterDependencyService parameterDependencyService;

        private readonly IRepositoryFactory repositoryFactory;

        public ChannelRefActivationOperation(
            IChannelRefService channelRefService,
            IParameterAdaptionOperation parameterAdaptionOperation,
            IParameterDependencyService parameterDependencyService,
            IRepositoryFactory repositoryFactory)
        {
            this.repositoryFactory = repositoryFactory;
            this.channelRefService = channelRefService;
            this.parameterAdaptionOperation = parameterAdaptionOperation;
            this.parameterDependencyService = parameterDependencyService;
        }

        public IDictionary<int, IServiceObject> Create(IProject convertedProject,
            IDictionary<int, IServiceObject> createdObjects,
            IRepository repo)
        {
            // Entries without parameters, or with an id of zero or below, are still activated but
            // are not added to this map.
            IDictionary<int, IServiceObject> result = new Dictionary<int, IServiceObject>();

            using (var roRepo = repositoryFactory.CreateRepository(repo))
            {
                var channelRefData = ReceiveConnectionInvolved(convertedProject, createdObjects);
                foreach (var refData in channelRefData)
                {
                    var component = refData.Component;
                    var channel = refData.Channel;
                    // to create a channelRef we need to find an unused channelRef with the right channelType in our component
                    var channelRef = this.channelRefService.GetChannelRefsOfType(component, channel.TypeUrn, roRepo).FirstOrDefault(chRef => !chRef.Enabled);
                    // A null result means the component has no disabled channel reference of the
                    // channel's type; the pair is logged and skipped.
                    if (channelRef != null)
                    {
                        if (this.parameterDependencyService.CheckHostCondition(component, channelRef))
                        {
                            // When Parameters is null, the id mapping and the parameter adaption
                            // are both skipped, but the reference to the channel is still created
                            // below.
                            if (refData.Parameters != null)
                            {
                                // A second entry with the same positive Id makes Add throw.
                                if (refData.Id > 0)
                                {
                                    result.Add(refData.Id, channelRef);
                                }

                                // Parameters are applied before CreateReference links the channel
                                // reference to the channel.
                                this.parameterAdaptionOperation.Adapt(channelRef, refData.Parameters, roRepo);
                            }

                            // A failed link is only logged and the loop goes on with the next
                            // pair.
                            if (!this.channelRefService.CreateReference(channelRef, channel, roRepo))
                            {
                                Log.Warn($"Reference between {channelRef.EntityName} and {channel.EntityName} has not been saved.");
                            }
                        }
                        else
                        {
                            Log.Warn($"Reference between {component.EntityName} and {channel.EntityName} is not possible because of not matching dependency conditions - compare component parameter with channelRef conditions.");
                        }
                    }
                    else
                    {
                        Log.Warn($"Reference between {component.EntityName} and {channel.EntityName} is not possible because of insuficient available channel references in the component.");
                    }
                }

                // This single save after the loop persists the changes of all pairs together.
                roRepo.SaveChanges(false);
            }

            return result;
        }

        private static IEnumerable<ChannelRefData> ReceiveConnectionInvolved(
            IProject convertedProject,
            IDictionary<int, IServiceObject> createdObjects)
        {
            var channelRefConnections = ReceiveChannelRefConnections(convertedProject);
            var channelRefData = new HashSet<ChannelRefData>();

            foreach (var channelRefConnection in channelRefConnections)
            {
                // Both ids must be present in the created objects; otherwise the connection is
                // logged at debug level and dropped.
                if (createdObjects.ContainsKey(channelRefConnection.ComponentId)
                    && createdObjects.ContainsKey(channelRefConnection.ChannelId))
                {
                    // The as casts yield null when an id maps to an object of another kind, and
                    // that case is handled by the null check below.
                    var component = createdObjects[channelRefConnection.ComponentId] as IComponentModelBase;
                    var channel = createdObjects[channelRefConnection.ChannelId] as IChannelModel;

                    if (component != null && channel != null)
                    {
                        if (channelRefData.Add(new ChannelRefData()
                        {
                            Id = channelRefConnection.Id,
                            Component = component,
                            Channel = channel,
                            Parameters = channelRefConnection.Parameters,
                        }))
                        {
                            continue;
                        }

                        Log.Debug($"Connection from {component.EntityName} to {channel.EntityName} already exists.");
                        continue;
                    }

                    Log.Debug($"Object with id {channelRefConnection.ComponentId} is not a component or object with id {channelRefConnection.ChannelId} is not a channel.");
                    continue;
                }

                Log.Debug($"Component with id {channelRefConnection.ComponentId} or channel with id {channelRefConnection.ChannelId} was not found in created objects.");
            }

            return channelRefData;
        }

        private static IEnumerable<ChannelRefConvertionData> ReceiveChannelRefConnections(IProject convertedProject)
        {
            var result = new List<ChannelRefConvertionData>();

            // Only components directly under a device and their immediate subcomponents are
            // visited; subcomponents nested deeper than that are not scanned.
            convertedProject.Devices.ForEach(device =>
            {
                device.Components.ForEach(component =>
                {
                    HandleChannelRefParent(component, result);

                    component.SubComponents.ForEach(subComponent => HandleChannelRefParent(subComponent, result));
                });
            });

            return result;
        }

        private static void HandleChannelRefParent(IChannelRefHost channelRefHost, List<ChannelRefConvertionData> result)
        {
            foreach (var channelRef in channelRefHost.ChannelRefs)
            {
                var channelReferenceData = ReceiveChannelRefFromToken(channelRef, ((IEntityItemBase)channelRefHost).Id);

                // ChannelId comes from the channel reference's RefId, so a reference with RefId 0
                // or below points at no channel and is dropped. For example, RefId 0 is skipped,
                // while RefId 42 is kept for lookup.
                if (channelReferenceData.ChannelId > 0)
                {
                    result.Add(channelReferenceData);
                }
            }
        }

        /// <summary>
        /// The component id is the entity id of the host that owns the channel reference, not an id
        /// stored on the reference itself.
        /// </summary>
        private static ChannelRefConvertionData ReceiveChannelRefFromToken(IChannelRef channelRef, int componentId)
        {
            return new ChannelRefConvertionData
            {
                Id = channelRef.Id,
                ComponentId = componentId,
                ChannelId = channelRef.RefId,
                Parameters = channelRef.Parameters,
            };
        }

        /// <summary>
        /// Holds a connection after both ids have been resolved to created model objects.
        /// </summary>
        private class ChannelRefData
        {
            public int Id { get; set; }

            public IComponentModelBase Component { get; set; }

            public IChannelModel Channel { get; set; }

            public IEnumerable<IParameter> Parameters { get; set; }
        }

        /// <summary>
        /// Holds a connection as raw ids read from the converted project, before they are resolved
        /// against the created objects.
        /// </summary>
        private class ChannelRefConvertionData
        {
            public int Id { get; set; }

            public int ComponentId { get; set; }

            public int ChannelId { get; set; }

            public IEnumerable<IParameter> Parameters { get; set; }
        }
    } 
}
