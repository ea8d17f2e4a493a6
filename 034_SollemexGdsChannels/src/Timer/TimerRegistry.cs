/*
 * Registers the timer feature with an Autofac container builder: its services, entity parser, view
 * models, views and tile. The registrations depend on each other by name. The tile view model's
 * ViewName must match the name of the management view registration. The tile view is built from
 * the tile view model, which it resolves by its private name. The parser, the post-parser
 * processor, the validator and the data-point usage service are exposed under shared interfaces.
 * The last three of these are single instances.
 */
namespace Sollemex.GdsChannels.Timer
{
	#region using directives

	using System.Linq;
	using System.Linq.Expressions;

	using Autofac;
	using Autofac.Core;

	using Selsatia.Sollemex.ConfigurationServiceClient.Cache;
	using Selsatia.Sollemex.ConfigurationServiceClient.Interfaces.Model;
	using Selsatia.Sollemex.ConfigurationServiceClient.Model;
	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.DataPoints;
	using Selsatia.Sollemex.Core.Contracts.Navigation;
	using Selsatia.Sollemex.Core.Contracts.ProjectSettings.ViewModels;
	using Selsatia.Sollemex.Core.Contracts.Validation;
	using Selsatia.Sollemex.Core.Ui;
	using Selsatia.Sollemex.Core.Ui;
	using Sollemex.GdsChannels.Common;
	using Sollemex.GdsChannels.Common.ViewModels;
	using Sollemex.GdsChannels.Properties;
	using Sollemex.GdsChannels.Timer.Models;
	using Sollemex.GdsChannels.Timer.ViewModels;
	using Selsatia.Sollemex.Modules.Commissioning.Contracts;
	using Selsatia.Sollemex.Universal.Extensions;
	using Selsatia.Sollemex.Universal.Types;
	using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;

	#endregion

	public class TimerRegistry : Module
	{
		#region Constants

		/// <summary>
		/// Public name of the tile view registration, so other code can resolve the tile by this
		/// string.
		/// </summary>
		public const string TimerTileView = "TimerTileView";

		private const string TimerTileViewModel = "TimerTileViewModel";

		private const string TimerContainer = "TimerContainer";

		#endregion

		#region Protected Methods

		protected override void Load(ContainerBuilder builder)
		{
			builder.RegisterType<GdsChannelModule>();
			builder.RegisterType<GdsChannelRepositoryService>().As<IGdsChannelRepositoryService>();

			// Two metadata entries tag the parser: one with the Timer entity category and one with
			// the TimerModel type. Consumers can select it by either value.
			builder.RegisterType<TimerModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(
				m => m.For(s => s.Category, EntityType.Timer)).WithMetadata<ParserMetaData>(
					m => m.For(s => s.Model, typeof(TimerModel)));

			// The tile counts as finished as soon as the repository returns at least one timer.
			// The check runs against the context passed in each time IsModuleFinished is
			// evaluated.
			builder.Register(m => new TileViewModel(m.Resolve<INavigationRequestPerformer>(), m.Resolve<IComponentContext>())
			{
				TileDescription = Sollemex.GdsChannels.Properties.Resources.TimerTileDescription,
				TileName = Sollemex.GdsChannels.Properties.Resources.TimerTileName,
				ViewName = TimerContainer,
				TileImageRessourceName = "SelsatiaIconTilesTimer",
				IsModuleFinished = context => context.Resolve<IGdsChannelRepositoryService>().RetrieveTimers().Any()
			}).
				Named<TileViewModel>(TimerTileViewModel);

			builder.RegisterType<TimerManagementViewModel>();
			builder.RegisterType<DeviceViewModel>();
			builder.RegisterType<TimerViewModel>();

			builder.RegisterType<TimerCommissioningPlugin>().As<ICommissioningPlugIn>();
			// Registered as object under TimerContainer, the same name the tile view model uses as
			// its ViewName.
			builder.RegisterType<Sollemex.GdsChannels.Timer.Views.TimerManagementView>().Named<object>(TimerContainer);

			// Resolves the tile view model under its private name, so that named registration must
			// stay in this module.
			builder.Register(m => new TileView((ITileViewModel)m.ResolveNamed<TileViewModel>(TimerTileViewModel), 6)).Named<TileView>(TimerTileView);

			builder.RegisterType<TimerNameResolver>().As<IBreadCrumbNameResolver>();

			// One shared instance serves every resolution of these interfaces for the container's
			// lifetime.
			builder.RegisterType<TimerPostParserProcessor>().As<IPostParserProcessor>().SingleInstance();
			builder.RegisterType<TimerValidator>().As<IValidator>().SingleInstance();
			builder.RegisterType<DataPointUsedByControllerTimer>().As<IUsedByController<IDataPointModel>>().As<IDataPointUsedByControllerTimer>().SingleInstance();
		}

		#endregion
	}
}
