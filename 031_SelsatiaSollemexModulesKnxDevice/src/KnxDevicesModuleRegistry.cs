/*
 * Autofac module that registers the KNX module's view models, views, services, settings and
 * assistant steps. Types marked SingleInstance are shared by every consumer, so state on them,
 * such as on the container and library view models, is seen by all views. The other types get a
 * new instance on each resolution. Several views pin a constructor with UsingConstructor, and the
 * KNX container and the assistant views are registered under string names so they can be looked up
 * by name.
 */
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Assistant;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Modules.KnxDevices.Assistant;
using Selsatia.Sollemex.Modules.KnxDevices.Assistant.Steps.Building;
using Selsatia.Sollemex.Modules.KnxDevices.Assistant.Steps.CentralDevice;
using Selsatia.Sollemex.Modules.KnxDevices.Contracts.Services;
using Selsatia.Sollemex.Modules.KnxDevices.Interfaces;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Selsatia.Sollemex.Modules.KnxDevices.View;
using Selsatia.Sollemex.Modules.KnxDevices.ViewModels;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using IViewController = Selsatia.Sollemex.Modules.KnxDevices.Interfaces.IViewController;

namespace Selsatia.Sollemex.Modules.KnxDevices
{
    public class KnxDevicesModuleRegistry : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // One shared items view model, which KnxLibrary receives through its selected
            // constructor.
            builder.RegisterType<BuildingAndDevicesItemsViewModel>().As<IBuildingAndDevicesItemsViewModel>().SingleInstance();

            builder.RegisterType<KnxTileContainerViewModelIncarnator>().As<IKnxTileContainerViewModelIncarnator>();
            builder.RegisterType<BuildingZoomViewNavigationEventSubscription>().As<IBuildingZoomViewNavigationEventSubscription>();
            builder.RegisterType<KnxContainerViewModel>().As<IKnxContainerViewModel>().SingleInstance();
            builder.RegisterType<BuildingZoomViewSideBarService>().As<IBuildingZoomViewSideBarService>();
            builder.RegisterType<BuildingZoomViewSelectionObserver>().As<IBuildingZoomViewSelectionObserver>();
            builder.RegisterType<KnxLibraryViewModel>().As<IKnxLibraryViewModel>().SingleInstance();



            builder.RegisterType<KnxDevicesModule>();

            // ExternallyOwned keeps Autofac from disposing tiles, and UsingConstructor forces the
            // constructor that takes only the tile view model.
            builder.RegisterType<KnxTile>().UsingConstructor(typeof(IKnxTileViewModel)).ExternallyOwned();
            // With no shared lifetime, each resolution builds its own view model, so the tile
            // interface and the quick-navigation interface do not share one instance.
            builder.RegisterType<KnxTileViewModel>().As<IKnxTileViewModel>().As<IQuickNavigationItemViewModel>();
            builder.RegisterType<KnxTileNavigator>().As<IKnxTileNavigator>().As<IAssistantNavigator>();
            builder.RegisterType<ViewController>().As<IViewController>();

            // UI Regions
            builder.RegisterType<KnxSidebarNoSelection>().SingleInstance();
            // The name "KnxContainer" is the HostingContainerName used by
            // KnxTileContainerViewModelIncarnator and the prefix that KnxDevicesNameResolver
            // accepts.
            builder.RegisterType<KnxContainer>().UsingConstructor(typeof(IKnxTileContainerViewModelIncarnator), typeof(ILocatedItemsListViewModel)).Named<object>("KnxContainer");

            RegisterAssistantTypes(builder);
            builder.RegisterType<KnxLibrary>().UsingConstructor(typeof(IBuildingAndDevicesItemsViewModel), typeof(ICurrentProjectProvider));
            builder.RegisterType<BuildingZoomHeaderViewModel>().As<IBuildingZoomHeaderViewModel>();
            builder.RegisterType<BuildingZoomHeaderViewModelIncarnator>().As<IViewModelIncarnator<IBuildingZoomHeaderViewModel, ILocationModel>>();
            // SingleInstance across three services means that resolving any of them yields the
            // same settings view model.
            builder.RegisterType<KnxSettingsViewModel>().As<IKnxSettingsViewModel>().As<IProjectScopeSystemSettingViewModel>().As<IProjectScopeItemViewModel>().SingleInstance();
            builder.RegisterType<KnxDevicesSettingsItemControl>().As<IProjectScopeSettingView>();
            builder.RegisterType<KnxDevicesNameResolver>().As<IBreadCrumbNameResolver>();

            builder.RegisterType<SelsatiaTabItemDevices>();
            builder.RegisterType<SelsatiaTabItemBuilding>();


            // The project part model is exposed under three services without SingleInstance, so
            // each resolution builds a fresh model.
            builder.RegisterType<KnxProjectPartModel>().As<IKnxSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
            builder.RegisterType<KnxSystemSettingsService>().As<IKnxSystemSettingsService>().As<ISystemSettingsService>();
            // The two metadata entries route the project's projectparts entries (category projectpart, as the door
            // communication, alarm and secure device access parts are read) to this parser and tie it to the KnxProjectPartModel type.
            builder.RegisterType<KnxProjectPartModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectPart))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(KnxProjectPartModel)));
            
            base.Load(builder);
        }

        

        /// <summary>
        /// Assistant steps, their main views and the details header are registered under
        /// AssistantNames keys for lookup by name. Library and navigation views are registered by
        /// type for the region mappings in KnxDevicesModule.
        /// </summary>
        private static void RegisterAssistantTypes(ContainerBuilder builder)
        {
            builder.RegisterType<AssistantBuildingsStep>().Named<IAssistantStep>(AssistantNames.Steps.Buildings);
            builder.RegisterType<AssistantCentralDeviceStep>().Named<IAssistantStep>(AssistantNames.Steps.CentralDevice);
            builder.RegisterType<AssistantBuildingView>().Named<object>(AssistantNames.Views.Building);
            // The nested view model classes are registered as themselves, with no interface.
            builder.RegisterType<AssistantBuildingView.AssistantBuildingViewModel>();
            builder.RegisterType<AssistantBuildingLibraryView>();
            builder.RegisterType<AssistantCentralDevicesView>().Named<object>(AssistantNames.Views.Devices);
            builder.RegisterType<AssistantCentralDevicesView.AssistantCentralDevicesViewModel>();
            builder.RegisterType<AssistantCentralDevicesLibraryViewModel>().As<IAssistantCentralDevicesLibraryViewModel>();
            
            builder.RegisterType<AssistantGenericNextStepNavigationView>();
            // Every resolution of IAssistantGenericNextStepNavigationViewModel returns the same
            // object, even though its view type is placed in six navigation regions.
            builder.RegisterType<AssistantGenericNextStepNavigationViewModel>().As<IAssistantGenericNextStepNavigationViewModel>().SingleInstance();
            builder.RegisterType<AssistantDetailsHeaderView>().Named<object>(AssistantNames.Views.AssistantDetailsHeaderView);
        }
    }
}
