/*
 * Registers the scene-set feature with Autofac when this module is loaded into a container
 * builder: the repository service, the scene-set parser, the view models, the commissioning
 * plugin, the name resolver, the validator and the views. Registrations are linked by string keys.
 * The tile view factory resolves the tile view model by its private name. The tile view model's
 * ViewName carries the same key as the management view registration. Some services are registered
 * as single instances. Others get a new object on each resolution, which is Autofac's default.
 */
namespace Sollemex.GdsChannels.Scenes
{
    #region Imports using...

    using System.Linq;

    using Autofac;

    using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
    using Selsatia.Sollemex.ConfigurationServiceClient.Model;
    using Selsatia.Sollemex.Core.Contracts;
    using Selsatia.Sollemex.Core.Contracts.Navigation;
    using Selsatia.Sollemex.Core.Contracts.Validation;
    using Selsatia.Sollemex.Core.Ui;
    using Selsatia.Sollemex.Core.Ui.Interfaces.ViewModel;
    using Selsatia.Sollemex.Core.Ui;
    using Selsatia.Sollemex.Modules.Commissioning.Contracts;

    using Sollemex.GdsChannels.Common.ViewModels;
    using Sollemex.GdsChannels.Properties;
    using Sollemex.GdsChannels.Scenes.Models;
    using Sollemex.GdsChannels.Scenes.ViewModels;
    using Sollemex.GdsChannels.Scenes.Views;
    using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

    #endregion

    public class SceneSetRegistry : Module
    {
        /// <summary>
        /// Public key under which the tile view is registered, so code outside this module can
        /// resolve it by name.
        /// </summary>
        public const string SceneSetTileView = "SceneSetTileView";

        /// <summary>
        /// Private key that ties the named tile view model registration to the factory that builds
        /// the tile view.
        /// </summary>
        private const string SceneSetTileViewModel = "SceneSetTileViewModel";

        /// <summary>
        /// Used both as the tile's ViewName and as the name of the management view registration, so
        /// changing one without the other breaks that link.
        /// </summary>
        private const string SceneSetContainer = "SceneSetContainer";

        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<GdsChannelModule>();
            builder.RegisterType<Common.GdsChannelRepositoryService>().As<Common.IGdsChannelRepositoryService>();

            // The parser is exposed as IEntityParser with two metadata entries, the group-address
            // category and the SceneSetModel type, so consumers can pick it by that metadata.
            builder.RegisterType<SceneSetModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m =>
                                              m.For(s => s.Category,
                                                 Selsatia.Sollemex.Universal.Types.EntityType.GroupAddress))
                .WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(SceneSetModel)));

            builder.Register(
                m =>
                {
                    return new TileViewModel(m.Resolve<INavigationRequestPerformer>(), m.Resolve<IComponentContext>())
                    {
                        TileDescription = Resources.SceneTileDescription,
                        TileName = Resources.SceneTileName,
                        ViewName = SceneSetContainer,
                        TileImageRessourceName = "SelsatiaIconTilesScenes",
                        IsModuleFinished = context =>
                        {
                            // Uses the context handed in when the check runs, not the one captured
                            // at registration, and disposes the retrieved set through using; the
                            // tile counts as finished only when at least one scene set exists, so
                            // an empty result gives false.
                            using (var sceneSets = context.Resolve<Common.IGdsChannelRepositoryService>().RetrieveSceneSets())
                            {
                                return sceneSets.Any();
                            }
                        },
                    };
                }).Named<TileViewModel>(SceneSetTileViewModel);

            builder.RegisterType<SceneSetManagementViewModel>();
            builder.RegisterType<DeviceViewModel>();
            builder.RegisterType<SceneSetViewModel>();
            builder.RegisterType<BasicDataPointViewModel>().As<IBasicDataPointViewModel>();

            builder.RegisterType<SceneSetCommissioningPlugin>().As<ICommissioningPlugIn>();

            builder.RegisterType<SceneSetManagementView>().Named<object>(SceneSetContainer);

            // Each resolution of the named tile view builds a new TileView around a freshly
            // resolved named tile view model, since neither registration is a single instance.
            builder.Register(m => new TileView(m.ResolveNamed<TileViewModel>(SceneSetTileViewModel), 6)).Named<TileView>(SceneSetTileView);

            builder.RegisterType<SceneNameResolver>().As<IBreadCrumbNameResolver>();
            // Post-parser processor and validator are single instances, so all consumers share one
            // object each.
            builder.RegisterType<SceneSetPostParserProcessor>().As<Selsatia.Sollemex.ConfigurationServiceClient.Cache.IPostParserProcessor>().SingleInstance();
            builder.RegisterType<SceneSetValidator>().As<IValidator>().SingleInstance();

            // One shared instance is exposed under two service types, so resolving either
            // interface yields the same object.
            builder.RegisterType<DataPointUsedByControllerScenes>().As<IUsedByController<Selsatia.Sollemex.Core.Contracts.DataPoints.IDataPointModel>>().As<IDataPointUsedByControllerScenes>().SingleInstance();
        }
    }
}
