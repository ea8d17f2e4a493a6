/*
 * Registers change-log and GDS API types with an Autofac container through two static helpers that
 * only add registrations to the ContainerBuilder they are given, so they take effect only if they
 * run before that builder is built. The change-log helper registers entity parsers tagged with
 * metadata, a localizer, view models and their creator. The GDS API helper registers request
 * serializers, response parsers and event parsers, each under the integer key 1, plus a usage
 * statistics request and an API URI type.
 */
namespace Selsatia.Sollemex.Core
{
	using Autofac;
	using Selsatia.Sollemex.Core.ChangeLog;
	using Selsatia.Sollemex.Core.ChangeLog.Models;
	using Selsatia.Sollemex.Core.ChangeLog.Parser;
	using static Selsatia.Sollemex.Core.ChangeLog.Parser.RedoChangeLogItemParser;
	using Selsatia.Sollemex.Core.Contracts;
	using Selsatia.Sollemex.Core.Contracts.ChangeLog;
	using Selsatia.Sollemex.Core.Contracts.ChangeLog.Model;
	using Selsatia.Sollemex.Core.GdsApi;
	using Selsatia.Sollemex.Core.GdsApi.Events.Parsers;
	using static Selsatia.Sollemex.Core.GdsApi.Requests.GdsRequestApplicationEvent;
	using Selsatia.Sollemex.Core.GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.GdsApi.Responses.Parsers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Events.Parsers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Requests.Serializers;
	using Selsatia.Sollemex.Core.Interfaces.GdsApi.Responses.Parsers;
	using Selsatia.Sollemex.Core.ViewModels;
	using Selsatia.Sollemex.Universal.Interfaces;
	using Module = Autofac.Module;

	public partial class CoreModuleRegistry : Module
	{
		#region Methods

		/// <summary>
		/// Each parser is exposed only as IEntityParser, so consumers can tell the parsers apart
		/// only by their metadata. Apart from the header creator, no registration here sets a
		/// lifetime, so Autofac builds a new instance for every resolve.
		/// </summary>
		private static void LoadChangeLogTypes(ContainerBuilder containerBuilder)
		{
			containerBuilder.RegisterType<MultiBindingHistoryKeyHandler>().As<IMultiBindingHistoryKeyHandler>();
			// The two WithMetadata calls add to the same registration, so the parser ends up with
			// both a Category and a Model entry. A consumer filtering on ParserMetaData sees both
			// values together.
			containerBuilder.RegisterType<AssociationChangeLogItemParser>().As<ConfigurationServiceClient.Contracts.IEntityParser>().WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Category, Universal.Types.EntityType.ChangeLog);
			}).WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Model, typeof(AssociationChangeLogItemModel));
			});

			// Category is ChangeLog for this parser as for all the others in this method, so
			// only Model tells them apart when matching by metadata.
			containerBuilder.RegisterType<EntityChangeLogItemParser>().As<ConfigurationServiceClient.Contracts.IEntityParser>().WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Category, Universal.Types.EntityType.ChangeLog);
			}).WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Model, typeof(EntityChangeLogItemModel));
			});

			containerBuilder.RegisterType<EntityCopyChangeLogItemParser>().As<ConfigurationServiceClient.Contracts.IEntityParser>().WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Category, Universal.Types.EntityType.ChangeLog);
			}).WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Model, typeof(EntityCopyChangeLogItemModel));
			});

			containerBuilder.RegisterType<ImportKnxGroupAddressChangeLogItemParser>().As<ConfigurationServiceClient.Contracts.IEntityParser>().WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Category, Universal.Types.EntityType.ChangeLog);
			}).WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Model, typeof(ImportKnxGroupAddressesChangeLogItemModel));
			});

			containerBuilder.RegisterType<KeyedChangeLogItemParser>().As<ConfigurationServiceClient.Contracts.IEntityParser>().WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Category, Universal.Types.EntityType.ChangeLog);
			}).WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Model, typeof(KeyedChangeLogItemModel));
			});

			containerBuilder.RegisterType<MoveChangeLogItemParser>().As<ConfigurationServiceClient.Contracts.IEntityParser>().WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Category, Universal.Types.EntityType.ChangeLog);
			}).WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Model, typeof(MoveChangeLogItemModel));
			});

			// This parser and the Redo parser below carry the same Category and the same Model,
			// UndoRedoChangeLogItemModel, so their metadata alone does not pick one over the
			// other.
			containerBuilder.RegisterType<UndoChangeLogItemParser>().As<ConfigurationServiceClient.Contracts.IEntityParser>().WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Category, Universal.Types.EntityType.ChangeLog);
			}).WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Model, typeof(UndoRedoChangeLogItemModel));
			});

			containerBuilder.RegisterType<RedoChangeLogItemParser>().As<ConfigurationServiceClient.Contracts.IEntityParser>().WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Category, Universal.Types.EntityType.ChangeLog);
			}).WithMetadata<ConfigurationServiceClient.Contracts.ParserMetaData>(m =>
			{
				m.For(s => s.Model, typeof(UndoRedoChangeLogItemModel));
			});

			// SingleInstance makes the container hand out one shared header creator for its whole
			// lifetime. Every consumer therefore sees any state this object keeps.
			containerBuilder.RegisterType<ChangeLogItemsGroupHeaderCreator>().As<Contracts.ChangeLog.IChangeLogItemsGroupHeaderCreator>().SingleInstance();
			// The TypedParameter supplies the shared Resources.ResourceManager to any constructor
			// parameter of type System.Resources.ResourceManager. Other constructor parameters are
			// still resolved from the container.
			containerBuilder.RegisterType<ChangeLogItemLocalizer>().WithParameter(new TypedParameter(typeof(System.Resources.ResourceManager), Selsatia.Sollemex.Resources.Resources.ResourceManager)).As<IChangeLogItemLocalizer>();
			containerBuilder.RegisterType<ChangeLogViewModel>().As<IChangeLogViewModel>();
			containerBuilder.RegisterType<ExtendedHistoryViewModel>().As<IExtendedHistoryViewModel>();
			// Seven registrations, this one and those below, share the IChangeLogItemViewModel
			// service. Autofac gives a plain resolve the one registered last and an IEnumerable
			// resolve all of them, so reordering these lines changes which type a plain resolve
			// returns.
			containerBuilder.RegisterType<ChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
			containerBuilder.RegisterType<ChangeLogItemViewModelCreator>().As<IViewModelCreator<IChangeLogItemModel, IChangeLogItemViewModel>>();
			containerBuilder.RegisterType<AssociationChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
			containerBuilder.RegisterType<EntityChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
			containerBuilder.RegisterType<EntityCopyChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
			containerBuilder.RegisterType<MoveChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
			containerBuilder.RegisterType<ImportKnxGroupAddressesChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
			// Registered last among the IChangeLogItemViewModel types in this method, so within
			// these registrations it is the one a single resolve of that interface returns.
			containerBuilder.RegisterType<UndoRedoChangeLogItemViewModel>().As<IChangeLogItemViewModel>();
		}

		/// <summary>
		/// Serializers and parsers are registered under a key instead of a plain service. They can
		/// only be reached through keyed lookups such as ResolveKeyed or an IIndex, or by their
		/// concrete type where AsSelf is given.
		/// </summary>
		private static void LoadGdsApiTypes(ContainerBuilder containerBuilder)
		{
			// AsSelf keeps the concrete serializer resolvable by its own type. Keyed adds it under
			// IGdsRequestSerializer with key 1. Every serializer below uses the same key, so a
			// single keyed lookup yields the last one registered, while a keyed IEnumerable lookup
			// yields all fourteen.
			containerBuilder.RegisterType<GdsRequestToChangePasswordSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToGetConfigurationSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToGetDeviceConfigurationSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToGetValueSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToRegisterApplicationSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToRestartSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToSetDeviceConfigurationSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToSetMessageFormatSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToSetValueSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToGetProcessViewSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToGetAppValueSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToGetLicensesSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToRefreshLicensesSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			containerBuilder.RegisterType<GdsRequestToGetApplicationEventSerializerV1>().AsSelf().Keyed<IGdsRequestSerializer>(1);
			// Unlike the serializers above, this request is registered as a plain unkeyed service.
			containerBuilder.RegisterType<UsageStatisticsGdsRequest>().As<IUsageStatisticsGdsRequest>();

			// Without AsSelf, the parsers from here on are not registered under their concrete
			// types. Each is reachable only as IGdsResponseParser under key 1, which all sixteen
			// of them share.
			containerBuilder.RegisterType<GdsResponseForChangePasswordParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForGetConfigurationFromDeviceParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForGetConfigurationFromChannelParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForGetConfigurationFromDataPointParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForGetDeviceConfigurationParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForGetProcessViewParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForGetValueParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForRegisterApplicationParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForRestartParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForSetDeviceConfigurationParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForSetMessageFormatParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForSetValueParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForGetAppValueParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForGetLicensesParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForRefreshLicensesParserV1>().Keyed<IGdsResponseParser>(1);
			containerBuilder.RegisterType<GdsResponseForGetApplicationEventParserV1>().Keyed<IGdsResponseParser>(1);

			// The five event parsers share key 1 under IGdsEventParser. Code that needs a
			// particular parser has to pick it from the keyed collection, because a single lookup
			// by that key returns only the last one, GdsApplicationEventParserV1.
			containerBuilder.RegisterType<GdsEventForConfigurationChangedParserV1>().Keyed<IGdsEventParser>(1);
			containerBuilder.RegisterType<GdsEventForShutDownParserV1>().Keyed<IGdsEventParser>(1);
			containerBuilder.RegisterType<GdsEventForStateChangedParserV1>().Keyed<IGdsEventParser>(1);
			containerBuilder.RegisterType<GdsEventForValueChangedParserV1>().Keyed<IGdsEventParser>(1);
			containerBuilder.RegisterType<GdsApplicationEventParserV1>().Keyed<IGdsEventParser>(1);

			// Registered without a lifetime, so each resolve of IGdsApiUri creates a new
			// GdsApiUri.
			containerBuilder.RegisterType<GdsApiUri>().As<Contracts.Device.IGdsApiUri>();
		}
		#endregion
	}
}
