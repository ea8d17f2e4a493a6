/*
 * Builds the sidebar view model for one alarm component when the sidebar navigates to it.
 * OnNavigatedTo takes the component id from the navigation URI and loads the component model
 * through a short-lived repository. It then asks IAlarmComponentService for the channel model the
 * component depends on and hands both models to Create. Create switches on the model's TypeUrn and
 * calls an Autofac-resolved factory delegate for the matching sidebar view model interface, or for
 * the base sidebar view model when the URN has no case. IsNavigationTarget compares against the id
 * that OnNavigatedTo stores, so OnNavigatedTo must run first.
 */
using Autofac;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts;
using Selsatia.Sollemex.Modules.AlarmSystem.Contracts.Models;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Logging;
using log4net;
using System;
using IRepositoryFactory = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IRepositoryFactory;

using Selsatia.Sollemex.Modules.AlarmSystem.Interfaces;
namespace Selsatia.Sollemex.Modules.AlarmSystem.ViewModel.Components
{
    public class AlarmComponentSidebarViewModelIncarnator :

        ViewModelIncarnatorBase<IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>>,
        Interfaces.IAlarmComponentSidebarViewModelIncarnator
    {
        /// <summary>
        /// Static logger shared by all instances; it is written to only from Create's default
        /// branch, when a TypeUrn has no dedicated view model.
        /// </summary>
        private static readonly ILog Log = EnUsLogManager.GetLogger(typeof(AlarmComponentSidebarViewModelIncarnator));

        /// <summary>
        /// Container scope that Create uses to resolve the per-type Func factories. Autofac fills
        /// the model and channel from the delegate's arguments and takes the other constructor
        /// parameters of each view model from this context.
        /// </summary>
        private readonly IComponentContext componentContext;
        private readonly IRepositoryFactory repositoryFactory;
        private readonly IAlarmComponentService alarmComponentService;
        /// <summary>
        /// Id of the component this instance last navigated to. It is null until OnNavigatedTo
        /// runs. It is overwritten before any lookup, so after a failed navigation it can differ
        /// from the component behind the current ViewModel.
        /// </summary>
        private Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject componentObjectId;

        public AlarmComponentSidebarViewModelIncarnator(IComponentContext componentContext,
                                                        IRepositoryFactory repositoryFactory,
                                                        IAlarmComponentService alarmComponentService)
        {
            this.componentContext = componentContext;
            this.repositoryFactory = repositoryFactory;
            this.alarmComponentService = alarmComponentService;
        }

        /// <summary>
        /// Each step depends on the one before it: id, then component model, then channel model,
        /// then view model. Any missing piece throws a NavigationException before ViewModel is
        /// assigned, so a failed navigation leaves the previous ViewModel in place.
        /// </summary>
        public override void OnNavigatedTo(Prism.Regions.NavigationContext navigationContext)
        {
            base.OnNavigatedTo(navigationContext);
            componentObjectId = navigationContext.Uri.GetIdObject();

            IAlarmComponentModel alarmComponentModel;
            // A repository is created for this one lookup and disposed as soon as the model is
            // read; the returned model is still used after the repository is gone.
            using (var repository = repositoryFactory.CreateRepository())
            {
                alarmComponentModel = repository.GetById<IAlarmComponentModel>(componentObjectId);
            }

            // A null from GetById means no component matches the id from the URI, so navigation
            // stops here instead of passing null into the channel lookup.
            if (alarmComponentModel == null)
            {
                throw new NavigationException("alarmComponent model unknown");
            }

            // The channel is found from the component, not from the URI, so a component that
            // exists but has no resolvable channel still cannot be shown.
            var channelModel = alarmComponentService.GetComponentPropertyStoreChannel(alarmComponentModel);

            if (channelModel == null)
            {
                throw new NavigationException("depending Channel model unknown");
            }

            // This null check is the last guard before ViewModel is exposed to the view.
            ViewModel = Create(alarmComponentModel, channelModel);

            if (ViewModel == null)
            {
                throw new NavigationException("alarmComponent type urn unknown.");
            }
         }

        /// <summary>
        /// Returns true only when the id in the incoming URI equals the stored componentObjectId,
        /// as IIdObject's Equals defines it. It needs OnNavigatedTo to have set that id first.
        /// </summary>
        public bool IsNavigationTarget(Prism.Regions.NavigationContext navigationContext)
        {
            if (!componentObjectId.Equals(navigationContext.Uri.GetIdObject()))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Maps a component's TypeUrn to its sidebar view model by resolving a Func&lt;model,
        /// channel, view model&gt; delegate and calling it at once. Where the delegate expects a
        /// specific channel interface, the channel is cast first, and a channel of another type
        /// throws InvalidCastException. Example: a WirelessKeypad component resolves the keypad
        /// factory and casts its channel to IKeypadWirelessChannelModel.
        /// </summary>
        private IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel> Create(
                IAlarmComponentModel alarmComponentModel, 
                IChannelModel channelModel)
        {
            switch (alarmComponentModel.TypeUrn)
            {
                case AlarmSystemTypeUrns.WirelessDoorWindowContact:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel,
                                                             IDoorWindowContactWirelessChannelModel,
                                                             Interfaces.IDoorWindowContactWirelessComponentSidebarViewModel>>()(
                                       alarmComponentModel, (IDoorWindowContactWirelessChannelModel)channelModel);
                    }

                case AlarmSystemTypeUrns.WirelessSirenOutdoor:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel, IChannelModel, Interfaces.ISirenOutdoorWirelessComponentSidebarViewModel>>()(
                                       alarmComponentModel, channelModel);
                    }

                case AlarmSystemTypeUrns.WirelessKeypad:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel,
                                                             IKeypadWirelessChannelModel,
                                                             Interfaces.IKeypadWirelessComponentSidebarViewModel>>()(
                                       alarmComponentModel, (IKeypadWirelessChannelModel)channelModel);
                    }

                case AlarmSystemTypeUrns.WirelessSirenIndoor:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel, IChannelModel, Interfaces.ISirenIndoorWirelessComponentSidebarViewModel>>()(
                                       alarmComponentModel, channelModel);
                    }

                case AlarmSystemTypeUrns.WirelessMotionDetector:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel,
                                                             Interfaces.IMotionDetectorWirelessChannelModel,
                                                             Interfaces.IMotionDetectorWirelessComponentSidebarViewModel>>()(
                                       alarmComponentModel, (Interfaces.IMotionDetectorWirelessChannelModel)channelModel);
                    }

                case AlarmSystemTypeUrns.WirelessMotionDetectorCam:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel,
                                                             Interfaces.IMotionDetectorCamWirelessChannelModel,
                                                             Interfaces.IMotionDetectorCamWirelessComponentSidebarViewModel>>()(
                                       alarmComponentModel, (Interfaces.IMotionDetectorCamWirelessChannelModel)channelModel);
                    }

                // The in-wall and on-wall glass break URNs both fall through to the same view
                // model and channel cast.
                case AlarmSystemTypeUrns.WirelessGlassBreakDetectorInWall:
                case AlarmSystemTypeUrns.WirelessGlassBreakDetectorOnWall:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel,
                                                             IGlassBreakDetectorWirelessChannelModel,
                                                             Interfaces.IGlassBreakDetectorWirelessComponentSidebarViewModel>>()(
                                       alarmComponentModel, (IGlassBreakDetectorWirelessChannelModel)channelModel);
                    }

                case AlarmSystemTypeUrns.WirelessSmokeHeatDetector:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel, IChannelModel, Interfaces.ISmokeDetectorWirelessComponentSidebarViewModel>>()(
                                       alarmComponentModel, channelModel);
                    }

                case AlarmSystemTypeUrns.WirelessTechnicalContact:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel, IChannelModel, ITechnicalContactWirelessComponentSidebarViewModel>>()(
                                       alarmComponentModel, channelModel);
                    }

                case AlarmSystemTypeUrns.WirelessDoorLock:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel, IChannelModel, Interfaces.IDoorLockCylinderWirelessComponentSidebarViewModel>>()(
                                alarmComponentModel, channelModel);
                    }

                case AlarmSystemTypeUrns.WirelessKeyfob:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel, IChannelModel, Interfaces.IKeyFobComponentSidebarViewModel>>()(
                                alarmComponentModel, channelModel);               
                    }

                case AlarmSystemTypeUrns.WirelessRepeater:
                    {
                        return componentContext.Resolve<Func<IAlarmComponentModel, IChannelModel, Interfaces.IRepeaterWirelessComponentSidebarViewModel>>()(
                                alarmComponentModel, channelModel);
                    }


                // A URN without a case is logged at info level and still gets the generic base
                // view model with the channel uncast, so an unlisted component type does not fail
                // navigation.
                default:
                    {
                        Log.InfoFormat("Created base sidebar view model cause urn '{0}' is not known", alarmComponentModel.TypeUrn);
                        return componentContext.Resolve<Func<IAlarmComponentModel, IChannelModel, IAlarmComponentSidebarViewModelBase<IAlarmComponentModel, IChannelModel>>>()(
                                alarmComponentModel, channelModel);
                    }
             }
        }
    }
}
