/*
 * Decides, for a channel or component placed on another, whether an extra channel reference should
 * follow from it, and hands each reference and channel that qualifies to an action supplied by the
 * caller. VerifyOrPerform picks the causing component and channel from the two models. It takes
 * the direct path when the channel is a cause in CauseEffect, or the routed path when it is a
 * target in RoutedEffect. The direct path resolves the effected channel, following RoutedEffect
 * through associated references when needed, then finds the matching reference in the causing
 * component and runs the action only if the subclass condition passes. The lookup helpers search a
 * component first and fall back to its subcomponents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Universal.Logging;
using log4net;

namespace Selsatia.Sollemex.Modules.DoorCommunication.Operations
{
    /// <summary>
    /// Subclasses supply the condition and call VerifyOrPerform with their own action, so the same
    /// search serves both checking and performing a connection.
    /// </summary>
    public abstract class AdditionalConnectionOperationBase
    {
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AdditionalConnectionOperationBase));
        /// <summary>
        /// Maps a cause channel type URN to the type URN of the channel whose reference it should
        /// bring along; the button call channel leads to the camera channel.
        /// </summary>
        private static readonly IDictionary<string, string> CauseEffect = new Dictionary<string, string>
        {
            { "de.selsatia.schema.channels.DCS.Button.Call", "de.selsatia.schema.channels.DCS.Camera" }
        };
        /// <summary>
        /// Maps an effected type URN to the type URN that carries it when the effected channel is
        /// not beside the causing channel; the camera is reached through the door station.
        /// VerifyOrPerformRoutedConnection also reads this map backwards, from value to key.
        /// </summary>
        private static readonly IDictionary<string, string> RoutedEffect = new Dictionary<string, string>
        {
            { "de.selsatia.schema.channels.DCS.Camera", "de.selsatia.schema.channels.DCS.DoorStation" }
        };

        /// <summary>
        /// Decides whether the action may run for a found reference and effected channel; the
        /// optional predicate arrives unchanged from the public caller.
        /// </summary>
        protected abstract bool EvaluateVerifyOrPerformCondition(IComponentModelBase causingComponent, IChannelModel causingChannel, IChannelRefModel effectedReference, IChannelModel effectedChannel, IRepository repository, Predicate<object> additionalValidation = null);

        protected AdditionalConnectionOperationBase(IComponentService componentService, IChannelRefService channelRefService)
        {
            ComponentService = componentService;
            ChannelRefService = channelRefService;
        }

        protected IComponentService ComponentService { get; }
        protected IChannelRefService ChannelRefService { get; }

        /// <summary>
        /// The source wins over the destination when both are of the same kind. The inUse flag
        /// makes the reference lookup search for the concrete effected channel instead of any
        /// reference of its type URN.
        /// </summary>
        protected void VerifyOrPerform(IServiceObject sourceModel, IServiceObject destinationModel, IRepository repository, Action<IChannelRefModel, IChannelModel, IRepository> action, bool inUse, Predicate<object> additionalValidation = null)
        {
            var causingComponent = sourceModel as IComponentModelBase ?? destinationModel as IComponentModelBase;
            var causingChannel = sourceModel as IChannelModel ?? destinationModel as IChannelModel;

            // A null causing channel looks up the empty string, which matches no key, and then
            // fails the both-present check below. Example: a button call channel goes the direct
            // way with the camera URN, and any other URN tries the routed way.
            if (CauseEffect.ContainsKey(causingChannel?.TypeUrn ?? string.Empty))
            {
                VerifyOrPerformDirectConnection(CauseEffect[causingChannel?.TypeUrn ?? string.Empty], causingComponent, causingChannel, repository, action, inUse, additionalValidation);
                return;
            }

            if (causingComponent != null && causingChannel != null)
            {
                VerifyOrPerformRoutedConnection(causingComponent, causingChannel, repository, action, inUse, additionalValidation);
            }
        }

        /// <summary>
        /// changeCause lets the routed lookup replace causingChannel with the channel it found
        /// through the door station, so the null check below tests the replaced channel.
        /// </summary>
        private void VerifyOrPerformDirectConnection(string effectedChannelUrn, IComponentModelBase causingComponent, IChannelModel causingChannel, IRepository repository, Action<IChannelRefModel, IChannelModel, IRepository> action, bool inUse, Predicate<object> additionalValidation = null, bool changeCause = false)
        {
            var effectedChannel = EvaluateRealEffectedChannel(effectedChannelUrn, ref causingChannel, changeCause);
            if (causingComponent != null && causingChannel != null)
            {
                // With inUse, the reference must point at this effected channel; otherwise the
                // first invisible reference of the effected URN type is taken.
                var effectedReference = FindChannelReferenceInSourceAndItsChildren(effectedChannelUrn, causingComponent, inUse ? effectedChannel : null);
                if (effectedReference != null && effectedChannel != null && EvaluateVerifyOrPerformCondition(causingComponent, causingChannel, effectedReference, effectedChannel, repository, additionalValidation))
                {
                    action(effectedReference, effectedChannel, repository);
                }
            }
        }

        private void VerifyOrPerformRoutedConnection(IComponentModelBase causingComponent, IChannelModel causingChannel, IRepository repository, Action<IChannelRefModel, IChannelModel, IRepository> action, bool inUse, Predicate<object> additionalValidation = null)
        {
            // Runs only when the causing channel is a door station. For each routed key (camera)
            // and each cause leading to it (button call), the button channels of the door
            // station's host are followed to the components that reference them.
            if (RoutedEffect.Values.Contains(causingChannel.TypeUrn))
            {
                var host = ComponentService.GetHostingComponent(causingChannel);
                foreach (var routingEffect in RoutedEffect.Where(kvp => kvp.Value.Equals(causingChannel.TypeUrn)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value))
                {
                    foreach (var causingEffect in CauseEffect.Where(kvp => kvp.Value.Equals(routingEffect.Key)).ToDictionary(kvp => kvp.Key, kvp => kvp.Value))
                    {
                        // Created anew for each cause-effect pair, so repeats are suppressed
                        // across all causes and references handled in this pass.
                        IDictionary<string, IList<IComponentModelBase>> handledConnections = new Dictionary<string, IList<IComponentModelBase>>();
                        Action<IChannelRefModel, IChannelModel, IRepository> innerAction = (channelRef, channel, repo) =>
                        {
                            var connectingComponent = repo.GetParent<IComponentModelBase>(channelRef);
                            // Skips a component already listed under the effect URN key; after the
                            // action runs, the component is listed under the reference's
                            // ReferenceUrn.
                            if (!handledConnections.ContainsKey(causingEffect.Value) || !handledConnections[causingEffect.Value].Contains(connectingComponent))
                            {
                                action(channelRef, channel, repo);
                                if (!handledConnections.ContainsKey(channelRef.ReferenceUrn))
                                {
                                    handledConnections.Add(channelRef.ReferenceUrn, new List<IComponentModelBase>());
                                }
                                handledConnections[channelRef.ReferenceUrn].Add(connectingComponent); 
                            }
                        };

                        // causes are the button channels of the door station's host. effect is the
                        // first camera channel of the causing component; if there is none it stays
                        // null, and the loop below does nothing.
                        var causes = FindChannelsOrReferences<IChannelModel>(causingEffect.Key, host).ToArray();
                        var effect = FindChannelsOrReferences<IChannelModel>(causingEffect.Value, causingComponent).FirstOrDefault();

                        foreach (var cause in causes)
                        {
                            if (cause != null && effect != null)
                            {
                                // Each component hosting a reference associated with a button
                                // channel becomes the causing component of a direct connection
                                // whose causing channel is the camera, with changeCause following
                                // inUse.
                                foreach (var effectReference in ChannelRefService.GetAssociatedChannelRefs(cause))
                                {
                                    if (effectReference != null)
                                    {
                                        var associatedComponent = ComponentService.GetHostingComponent(effectReference);
                                        if (associatedComponent != null)
                                        {
                                            VerifyOrPerformDirectConnection(causingEffect.Value, associatedComponent, effect, repository, innerAction, inUse, additionalValidation, inUse);
                                        } 
                                    }
                                }
                            } 
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks for the effected URN beside causingChannel first. Only when that fails and the URN
        /// is a routed key does it look for the routed target there. Example: the camera is missing
        /// but the door station is found; the references associated with the door station are
        /// walked, and the camera is taken from the first hosting component whose reference
        /// resolves back to that same door station.
        /// </summary>
        private IChannelModel EvaluateRealEffectedChannel(string effectedChannelUrn, ref IChannelModel causingChannel, bool changeCause = false)
        {
            var effectedChannel = FindChannelInTargetAndItsChildren(effectedChannelUrn, causingChannel);
            if (effectedChannel == null && RoutedEffect.ContainsKey(effectedChannelUrn))
            {
                var realEffectedUrn = RoutedEffect[effectedChannelUrn];
                var realEffectedChannel = FindChannelInTargetAndItsChildren(realEffectedUrn, causingChannel);
                if (realEffectedChannel != null)
                {
                    foreach (var associatedReference in ChannelRefService.GetAssociatedChannelRefs(realEffectedChannel).ToArray())
                    {
                        if (ChannelRefService.GetAssociatedChannel(associatedReference).Equals(realEffectedChannel))
                        {
                            var hostingComponent = ComponentService.GetHostingComponent(associatedReference);
                            effectedChannel = FindChannelsOrReferences<IChannelModel>(effectedChannelUrn, hostingComponent).FirstOrDefault();

                            // Without changeCause the caller's channel stays as given; with it,
                            // the caller's variable becomes the found channel, which may be null.
                            if (!changeCause)
                                break;
                            causingChannel = effectedChannel;
                            break;
                        }
                    }
                }
            }

            return effectedChannel;
        }

        /// <summary>
        /// Logs at info level and returns null when nothing is found, which makes the caller skip
        /// the action.
        /// </summary>
        private IChannelRefModel FindChannelReferenceInSourceAndItsChildren(string channelUrn, IComponentModelBase causingComponent, IChannelModel effectedChannel)
        {
            var channelRef = FindChannelsOrReferences<IChannelRefModel>(channelUrn, causingComponent, effectedChannel).FirstOrDefault();
            if (channelRef == null)
            {
                Log.Info($"No channel reference for {channelUrn} available in {causingComponent?.EntityName}.");
            }
            return channelRef;
        }

        /// <summary>
        /// When causingChannel sits in a subcomponent, the search starts at that subcomponent's
        /// host, so sibling subcomponents are searched too.
        /// </summary>
        private IChannelModel FindChannelInTargetAndItsChildren(string channelUrn, IChannelModel causingChannel)
        {
            var component = ComponentService.GetHostingComponent(causingChannel);
            var subComponent = component as ISubComponentModel;
            if (subComponent != null) // channel lives inside a subComponent
            {
                component = ComponentService.GetHostComponent(subComponent);
            }
            var channel = FindChannelsOrReferences<IChannelModel>(channelUrn, component).FirstOrDefault();
            if (channel == null)
            {
                Log.Info($"No channel for {channelUrn} available in {component?.EntityName}.");
            }
            return channel;
        }

        /// <summary>
        /// Searches references when TChannel is IChannelRefModel or one of its base types, and
        /// channels otherwise. Channels are matched by URN. References are matched by URN,
        /// invisible ones only, unless effectedChannel is given, in which case they are matched by
        /// that channel. A null result, from a null list or a failed cast, counts as empty. The
        /// method never returns null.
        /// </summary>
        private IEnumerable<TChannel> FindChannelsOrReferences<TChannel>(string channelOrReferenceUrn, IComponentModelBase causingComponent, IChannelModel effectedChannel = null) where TChannel : class, IChannelSimpleModel
        {
            var found = (effectedChannel == null
                ? (typeof(TChannel).IsAssignableFrom(typeof(IChannelRefModel)) ? FindReferences(causingComponent, channelOrReferenceUrn) as IEnumerable<TChannel> : FindChannels(causingComponent, channelOrReferenceUrn) as IEnumerable<TChannel>)
                : (typeof(TChannel).IsAssignableFrom(typeof(IChannelRefModel)) ? FindReferences(causingComponent, effectedChannel) as IEnumerable<TChannel> : FindChannels(causingComponent, channelOrReferenceUrn) as IEnumerable<TChannel>))?.ToArray();

            if (found == null || !found.Any())
            {
                // Fallback: the first subcomponent that yields anything wins.
                found = FindRecursiveInComponent(
                    subComponent => FindChannelsOrReferences<TChannel>(channelOrReferenceUrn, subComponent),
                    causingComponent)?.ToArray();
            }
            return found ?? new TChannel[0];
        }

        private IEnumerable<IChannelModel> FindChannels(IComponentModelBase hostingComponent, string channelTypeUrn)
        {
            var all = ComponentService.GetChannels(hostingComponent);
            // Disabled channels are ignored; a null channel list gives null.
            return all?.Where(channel => channel.Enabled && channel.TypeUrn.Equals(channelTypeUrn));
        }

        private IEnumerable<IChannelRefModel> FindReferences(IComponentModelBase hostingComponent, string referenceTypeUrn)
        {
            // Only invisible references count.
            return ChannelRefService.GetChannelRefsOfType(hostingComponent, referenceTypeUrn).Where(cr => !cr.Visible);
        }

        /// <summary>
        /// Returns the component's own reference to the channel, else the first non-empty result
        /// from a subcomponent, else null.
        /// </summary>
        private IEnumerable<IChannelRefModel> FindReferences(IComponentModelBase hostingComponent, IChannelModel effectedChannel)
        {
            var effectedReference = ChannelRefService.GetReference(hostingComponent, effectedChannel);

            return effectedReference != null
                ? new[] { effectedReference }
                : FindRecursiveInComponent(subComponent => FindReferences(subComponent, effectedChannel), hostingComponent);
        }

        /// <summary>
        /// Only an IComponentModel has its subcomponents searched. Anything else, or no match,
        /// returns null, which callers treat as nothing found. Subcomponents are visited in the
        /// order the service returns them, and the first non-empty result ends the loop.
        /// </summary>
        private IEnumerable<TObject> FindRecursiveInComponent<TObject>(Func<ISubComponentModel, IEnumerable<TObject>> evaluate, IComponentModelBase component) where TObject : class
        {
            var hostComponent = component as IComponentModel;
            if (hostComponent != null)
            {
                foreach (var subComponent in ComponentService.GetSubComponents(hostComponent))
                {
                    var found = evaluate.Invoke(subComponent)?.ToArray();
                    if (found != null && found.Any())
                        return found;
                }
            }

            return null;
        }
    }
}
