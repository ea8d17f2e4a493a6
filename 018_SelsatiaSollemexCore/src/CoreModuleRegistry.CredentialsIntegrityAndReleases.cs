/*
 * Registers with Autofac the components for device credentials, project integrity checking and
 * release handling. Many types share one service interface, so resolving a collection of that
 * interface returns all of them, and resolving a single one returns the last registered. Only the
 * release file providers and the release service are single instances; the rest get a new instance
 * on each resolve.
 */
namespace Selsatia.Sollemex.Core
{
    using Autofac;
    using Contracts;
    using Contracts.Device.Credentials;
    using Contracts.ProjectIntegrity;
    using Contracts.Releases;
    using Device.Credentials;
    using Interfaces.Releases;
    using ProjectIntegrity;
    using Releases;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Modules.SceneSet.Service.Validation;
    using Selsatia.Sollemex.Modules.GdsFunctionalChannels.Modules.SwitchTimeSet.Service.Validation;

    /// <inheritdoc/>
    public partial class CoreModuleRegistry : Module
    {
        /// <summary>
        /// Loads the device credential types.
        /// </summary>
        /// <param name="builder">The builder.</param>
        private static void LoadDeviceCredentialTypes(ContainerBuilder builder)
        {
            // With no lifetime given, Autofac uses instance per dependency, so every consumer
            // receives its own DeviceCredentials object.
            builder.RegisterType<DeviceCredentials>().As<IDeviceCredentials>();
            builder.RegisterType<DeviceCredentialsService>().As<IDeviceCredentialsService>();
            // The four providers below share IDeviceCredentialsProvider. An IEnumerable of it
            // yields all four in registration order, while a single resolve yields
            // DeviceCredentialsMacPasswordAndTypeProvider.
            builder.RegisterType<DeviceCredentialsEmptyProvider>().As<IDeviceCredentialsProvider>();
            builder.RegisterType<DeviceCredentialsPasswordOnlyProvider>().As<IDeviceCredentialsProvider>();
            builder.RegisterType<DeviceCredentialsMacAndPasswordProvider>().As<IDeviceCredentialsProvider>();
            // Both interfaces map to the same component, but without SingleInstance each resolve
            // still builds a separate object.
            builder.RegisterType<DeviceCredentialsMacPasswordAndTypeProvider>().As<IDeviceCredentialsMacPasswordAndTypeProvider>()
                .As<IDeviceCredentialsProvider>();
        }

        /// <summary>
        /// Loads the project integrity.
        /// </summary>
        /// <param name="builder">The builder.</param>
        private static void LoadProjectIntegrity(ContainerBuilder builder)
        {
            // As plus Keyed makes each service reachable both in the unkeyed
            // IProjectIntegrityService collection and by IntegrityLevel key.
            builder.RegisterType<ProjectIntegrityService>().As<IProjectIntegrityService>().Keyed<IProjectIntegrityService>(IntegrityLevel.Project);
            // Two services share IntegrityLevel.Collection. A keyed single resolve returns the
            // later one, CollectionUniqueLogicalNameService, and a keyed collection returns both.
            builder.RegisterType<LocationUniqueLogicalNameService>().As<IProjectIntegrityService>().Keyed<IProjectIntegrityService>(IntegrityLevel.Collection);
            builder.RegisterType<CollectionUniqueLogicalNameService>().As<IProjectIntegrityService>().Keyed<IProjectIntegrityService>(IntegrityLevel.Collection);

            // Every rule below joins the IProjectIntegrityRule collection, so adding a rule here
            // makes it part of any consumer that enumerates the rules.
            builder.RegisterType<ChannelModelRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<ChannelviewModelRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<Channelview2FunctionTimerReferenceRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<ComponentModelBaseRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<DatapointviewModelRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<EntityNameRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<DataPointInfoRule>().As<IProjectIntegrityRule>();
            // Rules that are also exposed as IProjectIntegrityRepairer appear in the repairer
            // collection as well. Each service resolve creates its own instance.
            builder.RegisterType<FunctionTimerReferenceRule>().As<IProjectIntegrityRule>().As<IProjectIntegrityRepairer>();
            builder.RegisterType<FunctionTimerDependencyReferenceRule>().As<IProjectIntegrityRule>().As<IProjectIntegrityRepairer>();
            builder.RegisterType<LogicalNameRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<SceneSetModelRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<SwitchTimeSetModelRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<ChannelRefModelRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<ProjectFirmwareIntegrityRule>().As<IProjectIntegrityRule>();
            builder.RegisterType<ProjectSettingsRule>().As<IProjectIntegrityRule>().As<IProjectIntegrityRepairer>();
            builder.RegisterType<AlarmsystemApplicationRule>().As<IProjectIntegrityRule>().As<IProjectIntegrityRepairer>();
            builder.RegisterType<UserProfileRule>().As<IProjectIntegrityRule>().As<IProjectIntegrityRepairer>();
        }

        /// <summary>
        /// Loads the release logic. 
        /// </summary>
        /// <param name="builder">The builder.</param>
        private static void LoadReleaseTypes(ContainerBuilder builder)
        {
            // SingleInstance shares one provider across the whole container, so any state it holds
            // is seen by every consumer.
            builder.RegisterType<OfflineReleaseFileProvider>().As<IOfflineReleaseFileProvider>().SingleInstance();
            builder.RegisterType<OnlineReleaseFileProvider>().As<IOnlineReleaseFileProvider>().SingleInstance();
            // The validator and the types on the lines after it keep the default lifetime and are
            // created fresh per resolve.
            builder.RegisterType<OnlinePackageFileValidator>().As<IOnlinePackageFileValidator>();
            // The release service is a container-wide singleton, like the two file providers.
            builder.RegisterType<ObvobexReleaseService>().As<IObvobexReleaseService>().SingleInstance();
            // The parser is reachable both as IObvobexReleaseParser and as the general IReleaseParser.
            builder.RegisterType<ObvobexReleaseParser_V1>().As<IObvobexReleaseParser>().As<IReleaseParser>();
            // A new release model is created for each resolve.
            builder.RegisterType<ObvobexReleaseModel>().As<IObvobexReleaseModel>();
            builder.RegisterType<ReleaseNoteService>().As<IReleaseNoteService>();
        }
    }
}
