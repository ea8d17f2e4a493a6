/*
 * Registers the functional-channels feature (timers, switch times, scenes) with an Autofac
 * container. Load first runs three helpers for shared classes, project-scope settings and
 * validators, then adds tiles, the commissioning plug-in, data point hosts, channel models and
 * their factories. Many services (IEntityParser, IChannelModelFactory, IValidator,
 * IModuleReportService, IQuickNavigationItemViewModel) get several implementations, so a consumer
 * resolving a collection receives all of them. Each parser carries ParserMetaData with a category
 * and a model type for selection. Where one service has several registrations, resolving it singly
 * returns the last one registered.
 */
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.ChangeLog;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.ProjectIntegrity;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
using Selsatia.Sollemex.Core.Contracts.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Commissioning;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Contracts.Model;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Decorators;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Decorators;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Interfaces.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Models;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Parser;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ProjectIntegrity;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Properties;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Reports;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Validators;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.ConfigurationHost;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.DataPointHost;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.ViewModels.SceneDataPointConfiguration;
using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Views;
using Selsatia.Sollemex.Modules.SelsatiaDevice.Contracts;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.GdsFunctionalChannels
{
    /// <summary>
    /// Autofac calls Load when this module is added to a ContainerBuilder with RegisterModule, and
    /// it adds only registrations.
    /// </summary>
    public class GdsFunctionalChannelsRegistry : Module
    {
        /// <summary>
        /// Key under which the container view is registered as object; a caller must pass this
        /// exact string to ResolveNamed&lt;object&gt; to get a FunctionalChannelContainerView.
        /// </summary>
        public const string FunctionalChannelContainerView = "FunctionalChannelContainerView";
        /// <summary>
        /// Autofac matches a NamedParameter by constructor parameter name, so this string must
        /// equal the parameter name in the settings repository and parser constructors, or the
        /// settings id is not supplied.
        /// </summary>
        private const string SettingsId = "settingsId";

        protected override void Load(ContainerBuilder builder)
        {
            // The helpers only add registrations, so their order matters only where they register
            // the same service more than once.
            RegisterCommonClasses(builder);
            RegisterProjectScope(builder);
            RegisterValidators(builder);

            // UsingConstructor makes Autofac use the constructor that takes the view model,
            // whatever other constructors exist; ExternallyOwned keeps the container from
            // disposing the tile, so its owner must.
            builder.RegisterType<TimerTile>().UsingConstructor(typeof(ITimerTileViewModel)).ExternallyOwned();
            // With the default per-dependency lifetime, the view model injected into a tile is a
            // different instance from the one in the IQuickNavigationItemViewModel collection.
            builder.RegisterType<TimerTileViewModel>().As<ITimerTileViewModel>().As<IQuickNavigationItemViewModel>();

            builder.RegisterType<ScenesTile>().UsingConstructor(typeof(IScenesTileViewModel)).ExternallyOwned();
            builder.RegisterType<ScenesTileViewModel>().As<IScenesTileViewModel>().As<IQuickNavigationItemViewModel>();

            builder.RegisterType<FunctionalChannelCommissioningPlugIn>().As<ICommissioningPlugIn>();
            // Open generic: resolving IFunctionalItemDataPointHost<T> for any T yields a new
            // FunctionalItemDataPointHost<T> built from the same T.
            builder.RegisterGeneric(typeof(FunctionalItemDataPointHost<>)).As(typeof(IFunctionalItemDataPointHost<>));

            builder.RegisterType<TriggerDataPointHost>().As<ITriggerDataPointHost>();

            builder.RegisterType<SceneDataPointConfigurationViewModel>().As<ISceneDataPointConfigurationViewModel>();

            // Added to the IAdditionalUpdateDeviceOperation collection, so whatever enumerates
            // those operations also runs this one.
            builder.RegisterType<TimerToSwitchTimeSetUpdateDeviceOperation>().As<IAdditionalUpdateDeviceOperation>();

            // These models use the default lifetime, so each resolution yields a fresh, unshared
            // model instance.
            builder.RegisterType<TimerModel>().As<ITimerModel>();
            builder.RegisterType<SwitchTimeModel>().As<ISwitchTimeModel>();
            builder.RegisterType<SwitchTimeSetModel>().As<ISwitchTimeSetModel>();
            builder.RegisterType<FunctionTimerModel>().As<IFunctionTimerModel>();
            builder.RegisterType<FunctionSceneModel>().As<IFunctionSceneModel>();

            // All three factories share IChannelModelFactory; an IEnumerable of it yields them in
            // this order, while a single resolution yields FunctionSceneModelFactory, the last
            // one.
            builder.RegisterType<FunctionalChannelModelFactory>().As<IChannelModelFactory>();
            builder.RegisterType<FunctionTimerModelFactory>().As<IChannelModelFactory>();
            builder.RegisterType<FunctionSceneModelFactory>().As<IChannelModelFactory>();
            builder.RegisterType<DataPointSelectedCommandDecorator>().As<IDataPointSelectedCommandDecorator>();
        }

        private void RegisterProjectScope(ContainerBuilder builder)
        {
            // The repository and the parser below both receive "TimerSettings" as settings id;
            // changing one string without the other breaks their pairing.
            builder.RegisterType<ApplicationSettingsRepository<ITimerApplicationSettingsModel>>()
                .WithParameter(new NamedParameter(SettingsId, "TimerSettings"))
                .As<IApplicationSettingsRepository<ITimerApplicationSettingsModel>>();
            builder.RegisterType<TimerApplicationSettingsModelFactory>()
                .As<IApplicationSettingsModelFactory<ITimerApplicationSettingsModel>>();
            // Each WithMetadata call sets one ParserMetaData property: Category ProjectSetting
            // marks it as a settings parser rather than a channel parser, and Model names the type
            // it parses.
            builder
                .RegisterType<ApplicationSettingsEntityParser<ITimerApplicationSettingsModel>>()
                .WithParameter(new NamedParameter(SettingsId, "TimerSettings"))
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectSetting))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(TimerProjectSettingModel)));

            // Same pattern as the timer settings, keyed by "ScenesSettings" for both repository
            // and parser.
            builder.RegisterType<ApplicationSettingsRepository<IScenesApplicationSettingsModel>>()
                .WithParameter(new NamedParameter(SettingsId, "ScenesSettings"))
                .As<IApplicationSettingsRepository<IScenesApplicationSettingsModel>>();
            builder.RegisterType<ScenesApplicationSettingsModelFactory>()
                .As<IApplicationSettingsModelFactory<IScenesApplicationSettingsModel>>();
            builder
                .RegisterType<ApplicationSettingsEntityParser<IScenesApplicationSettingsModel>>()
                .WithParameter(new NamedParameter(SettingsId, "ScenesSettings"))
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectSetting))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(ScenesProjectSettingModel)));

            // One instance serves both IFunctionalChannelsViewConfiguration and IViewConfiguration
            // for the container's lifetime, so both services see the same state.
            // The timer and scenes items of the project scope settings and their views, registered as the other
            // modules register theirs.
            builder.RegisterType<TimerApplicationSettingsViewModel>().As<ITimerApplicationSettingsViewModel>().As<IProjectScopeApplicationSettingViewModel>().As<IProjectScopeItemViewModel>().SingleInstance();
            // The view has the default lifetime, so each resolution builds a new control, while
            // its view model above is one shared instance.
            builder.RegisterType<TimerSettingsItemControl>().As<IProjectScopeSettingView>();
            builder.RegisterType<ScenesApplicationSettingsViewModel>().As<IScenesApplicationSettingsViewModel>().As<IProjectScopeApplicationSettingViewModel>().As<IProjectScopeItemViewModel>().SingleInstance();
            builder.RegisterType<SceneSettingsItemControl>().As<IProjectScopeSettingView>();

            // Registering both interfaces on one registration, rather than two, is what yields a
            // single shared instance.
            builder.RegisterType<FunctionalChannelsViewConfiguration>()
                .As<IFunctionalChannelsViewConfiguration>()
                .As<IViewConfiguration>()
                .SingleInstance();
        }

        private void RegisterCommonClasses(ContainerBuilder builder)
        {
            // Classes used across the module's views and services; most use Autofac's default
            // per-dependency lifetime.
            builder.RegisterType<SceneDataPointViewModel>().As<ISceneDataPointViewModel>();
            // Registered as its own closed generic type only, so consumers must ask for this exact
            // type.
            builder.RegisterType<FunctionalChannelViewModelIncarnator<FunctionalChannelsContainerViewModel>>();
            // RegisterInstance builds the localizer once, when the module loads, around the
            // module's resource manager, and every resolution returns that same object.
            builder
                .RegisterInstance(new ChangeLogItemLocalizer(Properties.Resources.ResourceManager))
                .As<IChangeLogItemLocalizer>();
            builder.RegisterType<GdsFunctionalChannelRequiredEntities>().As<IModuleRequiredEntities>();
            // Registered as self with SingleInstance, so all resolutions share one module object
            // for the container's lifetime.
            builder.RegisterType<GdsFunctionalChannelsModule>().SingleInstance();
            builder.RegisterType<FunctionalChannelContainerView>().Named<object>(FunctionalChannelContainerView);
            builder.RegisterType<FunctionalChannelsContainerViewModel>()
                .As<FunctionalChannelsContainerViewModel>();
            builder.RegisterType<FunctionalChannelsDeviceViewModelList>()
                .As<IFunctionalChannelsDeviceViewModelList>();
            // Both open generics close over the requested type argument, so IAvailableChannels<X>
            // resolves to AvailableChannels<X>.
            builder.RegisterGeneric(typeof(AvailableChannels<>)).As(typeof(IAvailableChannels<>));
            builder.RegisterGeneric(typeof(AvailableChannelViewModel<>)).As(typeof(IAvailableChannelViewModel<>));
            builder.RegisterType<FunctionalChannelsDeviceViewModelList>()
                .As<IFunctionalChannelsDeviceViewModelList>();
            builder.RegisterType<GroupingItemViewModelFactory>().As<IGroupingItemViewModelFactory>();
            // The factory is shared for the container's lifetime, while each resolution of
            // IFunctionalChannelService builds a new service.
            builder.RegisterType<FunctionalChannelServiceFactory>().As<IFunctionalChannelServiceFactory>().SingleInstance();
            builder.RegisterType<FunctionalChannelService>().As<IFunctionalChannelService>();
            // Clearers are keyed by channel schema identifiers, so a caller finds the right one
            // with ResolveNamed using the channel's type string; the key must match that string
            // exactly.
            builder.RegisterType<FunctionTimerModelConfigurationClearer>()
                .Named<IConfigurationClearer>("de.selsatia.schema.channels.FunctionTimer");
            builder.RegisterType<FunctionSceneModelConfigurationClearer>()
                .Named<IConfigurationClearer>("de.selsatia.schema.channels.FunctionScene");
            // Registered as their concrete types only, so they are resolved by class and not
            // through an interface.
            builder.RegisterType<GroupingTimerViewModel>();
            builder.RegisterType<GroupingSwitchTimeViewModel>();
            builder.RegisterType<GroupingSwitchTimeSetViewModel>();
            builder.RegisterType<GroupingSceneSetViewModel>();
            builder.RegisterType<GroupingFunctionTimerViewModel>();
            builder.RegisterType<SceneSetViewModel>();
            builder.RegisterType<SceneSettingViewModel>();
            builder.RegisterGeneric(typeof(ChangeRunsOnCommand<>)).As(typeof(IChangeRunsOnCommand<>));

            builder.RegisterType<TimerViewModel>();
            builder.RegisterType<SwitchTimeViewModel>();
            builder.RegisterType<SwitchTimeSetViewModel>();
            builder.RegisterType<TimerSettingViewModel>();
            builder.RegisterType<FunctionTimerViewModel>().As<IFunctionTimerViewModel>();
            builder.RegisterType<TimerAndSceneSettingViewModelFactory>().As<ITimerAndSceneSettingViewModelFactory>();
            builder.RegisterType<SceneDataPointConfigurationViewModelFactory>();
            builder.RegisterType<FunctionalItemDeviceViewModel>();
            // Added to the IBreadCrumbNameResolver services so breadcrumbs can get a name for
            // timer tiles.
            builder.RegisterType<TimerTileNameResolver>().As<IBreadCrumbNameResolver>();
            // Six channel parsers follow, each with Category Channel and Model set to the model it
            // builds; with the two settings parsers this module adds eight IEntityParser
            // registrations, told apart by their metadata.
            builder.RegisterType<TimerModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Channel))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(TimerModel)));
            builder.RegisterType<SwitchTimeModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Channel))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(SwitchTimeModel)));
            builder.RegisterType<SwitchTimeSetModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Channel))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(SwitchTimeSetModel)));
            builder.RegisterType<FunctionTimerModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Channel))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(FunctionTimerModel)));
            builder.RegisterType<FunctionSceneModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Channel))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(FunctionSceneModel)));
            builder.RegisterType<SceneSetModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Channel))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(SceneSetModel)));
            builder.RegisterType<TimerConfigurationHost>().As<ITimerConfigurationHost>();
            builder.RegisterType<TimerConfigurationInfo>().As<ITimerConfigurationInfo>();
            builder.RegisterType<TimerAndScenesDataPointUsedByController>().As<IDataPointUsedByController>();
            // These types are nested in TimerAndScenesDataPointUsedByController, hence the
            // qualified names; the provider serves the nested IFunctionSceneProvider interface.
            builder.RegisterType<Models.TimerAndScenesDataPointUsedByController.FunctionSceneUsedByController>().As<IDataPointviewUsedByController>();
            builder.RegisterType<Models.TimerAndScenesDataPointUsedByController.FunctionSceneProvider>()
                .As<Models.TimerAndScenesDataPointUsedByController.FunctionSceneUsedByController.IFunctionSceneProvider>();
            // Both report services share IModuleReportService, so a report built from the whole
            // collection covers device timers and device scenes.
            builder.RegisterType<DeviceTimersReportService>().As<IModuleReportService>();
            builder.RegisterType<DeviceScenesReportService>().As<IModuleReportService>();
            // Value services for the channel views and models, each under its own interface and
            // created anew per resolution.
            builder.RegisterType<SwitchTimeSetValueService>().As<ITimerChannelValueService>();
            builder.RegisterType<SceneSetValueService>().As<ISceneSetValueService>();
            builder.RegisterType<TriggerDataPointValuesService>().As<ITriggerDatapointValuesService>();
            builder.RegisterType<SceneDataPointValuesService>().As<ISceneDatapointValuesService>();
            builder.RegisterType<DatapointValueTypeService>().As<IDatapointValueTypeService>();
            builder.RegisterType<TimerRecurrenceValuesService>().As<ITimerRecurrenceValuesService>();
            builder.RegisterType<TimerTypeValuesService>().As<ITimerTypeValuesService>();
            builder.RegisterType<TimerValidityValuesService>().As<ITimerValidityValuesService>();
            // One registration serves both services, but with the default lifetime each
            // resolution, through either interface, creates a separate SceneConfigurationRule.
            builder.RegisterType<SceneConfigurationRule>().As<ISceneConfigurationRule>().As<IProjectIntegrityRepairer>();
        }

        private void RegisterValidators(ContainerBuilder builder)
        {
            // The five validators share IValidator and are single instances, so whoever enumerates
            // IValidator gets the same five objects each time, and any state they hold is seen by
            // all callers.
            builder.RegisterType<TimerValidator>().As<IValidator>().SingleInstance();
            builder.RegisterType<SwitchTimeValidator>().As<IValidator>().SingleInstance();
            builder.RegisterType<SwitchTimeSetValidator>().As<IValidator>().SingleInstance();
            builder.RegisterType<SceneSetValidator>().As<IValidator>().SingleInstance();
            builder.RegisterType<AstroFunctionValidator>().As<IValidator>().SingleInstance();
        }
    }
}
