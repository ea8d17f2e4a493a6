/*
 * Registers the visualization editor's types with an Autofac container when the container is
 * built. The channel view types, VisuEditorModule and a shared datapoint service are registered
 * first and exist in every build. Everything after the VisuEditor feature toggle check exists only
 * when that toggle is on: settings storage, tiles, views, entity parsers tagged with model and
 * category metadata, and editor services. Several services are singletons so that the components
 * resolving them share one instance.
 */
using System.Resources;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
using Selsatia.Sollemex.ConfigurationServiceClient.Model;
using Selsatia.Sollemex.Core.ChangeLog;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.ModuleSettings;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.ModuleSettings;
using Selsatia.Sollemex.Modules.Commissioning.Contracts;
using Sollemex.VisuModule.Editor.Properties;
using Sollemex.VisuModule.Editor.Operations;
using Sollemex.VisuModule.Editor.Preview;
using Sollemex.VisuModule.Editor.Utility;
using Sollemex.VisuModule.Editor.ViewModels;
using Sollemex.VisuModule.Editor.Views;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Universal.FeatureToggles;
using Selsatia.Sollemex.Core.Ui.Interfaces;
using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
using Sollemex.VisuModule.Editor.Contracts.Public;
using Sollemex.VisuModule.Editor.Models;
using MenuElementItem = Sollemex.VisuModule.Editor.Models.MenuElementItem;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;

namespace Sollemex.VisuModule.Editor
{
    /// <summary>
    /// Autofac calls Load once when this module is added to a ContainerBuilder, so every
    /// registration below is fixed before the container is built.
    /// </summary>
    public class VisuEditorModuleRegistry:Module

    {
        /// <summary>
        /// Passed to ModuleSettingsRepository as its settingsId constructor argument further down;
        /// being public, other code can refer to the same id.
        /// </summary>
        public const string ProjectSettingsId = "VisuEditorSettings";
        /// <summary>
        /// Names the main tile registration, so it can be resolved by name and picked out among all
        /// ITileViewModel registrations.
        /// </summary>
        internal const string VisuEditorMainTileViewModel = "VisuEditorMainTileViewModel";

        protected override void Load(ContainerBuilder builder)
        {
            #region Channel related

            builder.RegisterType<ChannelViewService>().As<IChannelViewService>();
            // UsingConstructor fixes the constructor that takes the view model incarnator. Because
            // it is registered only as a named object, it can be resolved only by the name
            // "ChannelViewSideBarView", not by its type.
            builder.RegisterType<ChannelViewSideBarView>().UsingConstructor(typeof (IViewModelIncarnator<IChannelViewSideBarViewModel, ChannelView>)).Named<object>("ChannelViewSideBarView");
            builder.RegisterType<ChannelViewSideBarViewModel>().As<IChannelViewSideBarViewModel>();
            builder.RegisterType<ChannelView>().As<IChannelView>();
            builder.RegisterType<ChannelViewViewModel>().As<IChannelViewViewModel>();
            // ChannelItemsViewModel and ChannelLibrary are left out of the build (see the project file).

            #endregion


            builder.RegisterType<VisuEditorModule>();
            // SingleInstance gives one DatapointService for the container's lifetime. It sits
            // before the toggle check, so it is available even when the editor is switched off.
            builder.RegisterType<DatapointService>().As<IDatapointService>().SingleInstance();

            // When the toggle reads false, Load stops here and none of the editor services below
            // are registered. Resolving one of them, such as IVisuEditorModel, then fails with an
            // Autofac registration error.
            if(FeatureToggle.Instance["VisuEditor"] == false)
            {
                return;
            }

            // The NamedParameter binds by constructor parameter name, so the repository's
            // constructor must keep a parameter called "settingsId" or resolution fails.
            builder.RegisterType<ModuleSettingsRepository<IVisuEditorSettingsModel>>().WithParameter(new NamedParameter("settingsId", ProjectSettingsId)).As<IModuleSettingsRepository<IVisuEditorSettingsModel>>();
            builder.RegisterType<VisuEditorSettingsModelFactory>().As<Selsatia.Sollemex.Core.Contracts.ProjectSettings.IModuleSettingsModelFactory<IVisuEditorSettingsModel>>();

            // Each WithMetadata call sets one ParserMetaData property. Consumers of the many
            // IEntityParser registrations can then choose a parser by model type and entity
            // category without creating every parser.
            builder.RegisterType<VisuEditorSettingsEntityParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(
                s => s.For(t => t.Model, typeof(VisuEditorSettingsModel)))
                .WithMetadata<ParserMetaData>(
                s => s.For(t => t.Category, EntityType.ApplicationSettings));
            
            // Tiles
            builder.RegisterType<VisuEditorTileContainerViewModelIncarnator>();
            builder.RegisterType<VisuEditorSettingsView>();
            builder.RegisterType<VisuEditorSettingsViewModel>();
            // Registered both as a plain ITileViewModel and under a name, so it appears in
            // collections of tiles and can also be fetched on its own.
            builder.RegisterType<VisuEditorMainTileViewModel>().As<ITileViewModel>()
                   .Named<ITileViewModel>(VisuEditorMainTileViewModel);

            builder.RegisterType<VisuEditorContainerViewModel>().As<IVisuEditorContainerViewModel>();
            builder.RegisterType<CombinedTileViewModel>();
            builder.RegisterType<VisualizationEditorTileViewModel>();
            builder.RegisterType<DataPointsTileViewModel>();
            builder.RegisterType<VisualizationEditorContentViewModel>();

            // One GenericEntityParser is registered per persisted model type, each paired with its
            // EntityType category. A new persisted type needs its own block in the same form.
            builder.RegisterType<GenericEntityParser<VisuEditorModel>>()
                   .As<IEntityParser>()
                   .WithMetadata<ParserMetaData>(s=>s.For(t=>t.Model,typeof(VisuEditorModel)))
                   .WithMetadata<ParserMetaData>(s=>s.For(t=>t.Category,EntityType.Visu));

            builder.RegisterType<GenericEntityParser<ChannelView>>()
                 .As<IEntityParser>()
                 .WithMetadata<ParserMetaData>(s => s.For(t => t.Model, typeof(ChannelView)))
                 .WithMetadata<ParserMetaData>(s => s.For(t => t.Category, EntityType.ChannelView));

            builder.RegisterType<GenericEntityParser<DatapointView>>()
                 .As<IEntityParser>()
                 .WithMetadata<ParserMetaData>(s => s.For(t => t.Model, typeof(DatapointView)))
                 .WithMetadata<ParserMetaData>(s => s.For(t => t.Category, EntityType.DatapointView));

            builder.RegisterType<GenericEntityParser<VisuFileContainer>>()
                   .As<IEntityParser>()
                   .WithMetadata<ParserMetaData>(s => s.For(t => t.Model, typeof(VisuFileContainer)))
                   .WithMetadata<ParserMetaData>(s => s.For(t => t.Category, EntityType.VisuFileContainer));
            
            builder.RegisterType<GenericEntityParser<MenuElementItem>>()
                 .As<IEntityParser>()
                 .WithMetadata<ParserMetaData>(s => s.For(t => t.Model, typeof(MenuElementItem)))
                 .WithMetadata<ParserMetaData>(s => s.For(t => t.Category, EntityType.MenuItemView));

            builder.RegisterType<GenericEntityParser<VisuProfile>>()
                 .As<IEntityParser>()
                 .WithMetadata<ParserMetaData>(s => s.For(t => t.Model, typeof(VisuProfile)))
                 .WithMetadata<ParserMetaData>(s => s.For(t => t.Category, EntityType.VisuProfile));

            builder.RegisterType<MenuElementItemViewModel>().As<IMenuElementItemViewModel>();
            builder.RegisterType<DataPointSmallVievModel>();

            // One component serves two interfaces. Because it has no lifetime setting, Autofac's
            // default makes a new instance for each resolution.
            builder.RegisterType<VisuEditorModel>()
                   .As<IVisuEditorModel>()
                   .As<IServiceObject>();

            builder.RegisterType<VisuEditorRequiredEntities>().As<IRequiredEntitiesManager>();

            #region Views

            // Named with its own type, so this view is reachable only by that name, not by an
            // unnamed resolve of DataPointSmallViewNew.
            builder.RegisterType<DataPointSmallViewNew>().Named<DataPointSmallViewNew>("DataPointSmallViewNew");
            builder.RegisterType<VisuEditorContainerView>().Named<object>("VisuEditorContainerView");
            builder.RegisterType<CombinedTileView>();
            builder.RegisterType<VisualizationEditorTileView>();
            builder.RegisterType<DataPointsTileView>();
            builder.RegisterType<VisualizationEditorContentView>().Named<object>("VisualizationEditorContentView");

            #endregion

            builder.RegisterType<VisuEditorNameResolver>().As<IBreadCrumbNameResolver>();
            builder.RegisterType<VisuModuleCommissioningPlugin>().As<ICommissioningPlugIn>();
            builder.RegisterType<VisualizationOutputService>().As<IVisualizationOutputService>();
            // From here on, the services marked SingleInstance are shared by every consumer, so
            // any state they keep is shared across the editor.
            builder.RegisterType<VisualizationEditorValidator>().As<IValidator>().SingleInstance();
            builder.RegisterType<VisuNavigator>().As<IVisuNavigator>().SingleInstance();
            builder.RegisterType<BuildingStructureExtractor>().SingleInstance();
            builder.RegisterType<DatapointUsedByService>().As<IUsedByController<IDataPointModel>>().SingleInstance();
            builder.RegisterType<VisualizationEditorService>().As<IVisualizationEditorService>();
            builder.RegisterType<MenuItemService>().As<IMenuItemService>();
            builder.RegisterType<MenuItemSynchronizer>().As<IMenuItemSynchronizer>().SingleInstance();

            // The TypedParameter fills any ResourceManager constructor parameter with this
            // assembly's resources, so change log texts are looked up in the editor's own resource
            // file.
            builder.RegisterType<ChangeLogItemLocalizer>()
               .WithParameter(new TypedParameter(typeof(ResourceManager), Resources.ResourceManager))
               .As<IChangeLogItemLocalizer>();

            // Registered as its concrete type only, with one shared instance; consumers must
            // depend on the class, since no interface is exposed.
            builder.RegisterType<MenuItemManipulationService>().As<MenuItemManipulationService>().SingleInstance();
        }
    }
}
