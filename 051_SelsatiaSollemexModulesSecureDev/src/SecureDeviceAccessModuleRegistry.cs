/*
 * Autofac module that wires the Secure Device Access module into the container. It registers the
 * Prism module, wrappers behind the network and SDA client interfaces, discovery and API clients,
 * views and view models, and the project settings view. It also registers required-entity setup,
 * settings models with their parsers and repositories, and re-encryption. Registrations without
 * SingleInstance yield a new object per resolve. The discovery client, API client, persistence
 * service, dialog helper and remote access settings view model are singletons, and each one
 * instance serves all of its listed interfaces.
 */
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Models;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Contracts.Services;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Interface;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Models;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Service;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.View;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.ViewModel;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Wizard;
using Selsatia.Sollemex.Modules.SecureDeviceAccess.Wrapper;
using Selsatia.Sollemex.Universal.Interfaces.Logging;
using Selsatia.Sollemex.Universal.Types;

namespace Selsatia.Sollemex.Modules.SecureDeviceAccess
{
    public class SecureDeviceAccessModuleRegistry : Module
    {
        /// <summary>
        /// Constructor parameter name that NamedParameter matches when passing the settings id to
        /// the application settings repository and entity parser below. It must equal the name of
        /// their constructor parameter.
        /// </summary>
        private const string SettingsId = "settingsId"; 
        protected override void Load(ContainerBuilder builder)
        {
            builder.RegisterType<SecureDeviceAccessModule>();

            builder.RegisterType<TcpProxyWrapper>().As<ITcpProxy>();
            builder.RegisterType<SdaClientWrapper>().As<ISdaClient>();
            builder.RegisterType<AKeyWrapper>().As<IAKey>();
            builder.RegisterType<ServiceInfoWrapper>().As<IServiceInfo>();
            builder.RegisterType<UdpServerWrapper>().As<IUdpServer>();
            builder.RegisterType<TcpClientWrapper>().As<ITcpClient>();
            builder.RegisterType<SslStreamWrapper>().As<ISslStream>();

            // One discovery client object answers both the SDA-specific and the general discovery
            // interface, so callers of either share its state.
            builder.RegisterType<SdaDeviceDiscoveryClient>().As<ISdaDeviceDiscoveryClient>()
                .As<IDeviceDiscoveryClient>().SingleInstance();
            // The same SdaApiClient object serves as both ISdaApiClient and ISdaApiConnection.
            builder.RegisterType<SdaApiClient>().As<ISdaApiClient>().As<ISdaApiConnection>().SingleInstance();
            builder.RegisterType<ConnectionResultFactory>().As<IConnectionResultFactory>();
            builder.RegisterType<SdaSsdpClient>().As<ISdaSsdpClient>();
            builder.RegisterType<StaticDiscoveredSdaDeviceModelFactory>().As<IDiscoveredSdaDeviceModelFactory>();
            builder.RegisterType<DiscoveringEventArgsFactory>().As<IDiscoveringEventArgsFactory>();
            builder.RegisterType<SdaHttpClient>().As<ISdaHttpClient>();
            builder.RegisterType<SdaPersistenceService>().As<ISdaPersistenceService>().SingleInstance();

            builder.RegisterType<SecureDeviceAccessControlViewModel>().As<ISecureDeviceAccessControlViewModel>();
            // UsingConstructor makes Autofac pick the constructor that takes
            // ISecureDeviceAccessControlViewModel, filled from the view model registration above.
            builder.RegisterType<SecureDeviceAccessControlView>().UsingConstructor(typeof(ISecureDeviceAccessControlViewModel));
            builder.RegisterType<SdaConnectionStatusViewModel>().As<ISdaConnectionStatusViewModel>();

            // Registered only by name as object, so it is resolved with the key
            // "SecureDeviceAccessInstantControl" and not by its type.
            builder.RegisterType<SecureDeviceAccessInstantControl>().Named<object>("SecureDeviceAccessInstantControl");
            // This second registration exposes the view model by its concrete type, in addition to
            // the ISdaConnectionStatusViewModel registration above.
            builder.RegisterType<SdaConnectionStatusViewModel>();
            builder.RegisterType<ConfigureSdaDialogViewModel>().As<IConfigureSdaDialogViewModel>();
            // Singleton so that the window DialogHelper keeps between show and close lives in the
            // one shared instance.
            builder.RegisterType<DialogHelper>().As<IDialogHelper>().SingleInstance();
            // Resolvable only under the name "ConfigureSdaDialogView" as a Window.
            builder.RegisterType<ConfigureSdaDialogView>().Named<System.Windows.Window>("ConfigureSdaDialogView");

            builder.RegisterType<RemoteAccessSettingsItemControl>().As<IProjectScopeSettingView>();
            // One view model instance backs all three interfaces, so the settings item view and
            // other consumers of these interfaces see the same state.
            builder.RegisterType<RemoteAccessProjectSettingsViewModel>()
                .As<IRemoteAccessProjectSettingsViewModel>().As<IProjectScopeSystemSettingViewModel>()
                .As<IProjectScopeItemViewModel>()
                .SingleInstance();

            builder.RegisterType<SecureDeviceAccessRequiredEntities>()
                .As<IModuleRequiredEntities>();

            // Also exposed as IServiceObject, like the application settings model further down.
            builder.RegisterType<SdaSystemSettingsModel>()
                .As<ISdaSystemSettingsModel>()
                .As<ISystemSettingsModel>()
                .As<IServiceObject>();

            // Parser metadata marks this parser as handling the project-part category with
            // SdaSystemSettingsModel as its model.
            builder.RegisterType<SdaProjectSettingsModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m =>
                {
                    m.For(s => s.Category, EntityType.ProjectPart);
                    m.For(s => s.Model, typeof(SdaSystemSettingsModel));
                });

            builder.RegisterType<SdaSystemSettingsService>().As<ISdaSystemSettingsService>().As<ISystemSettingsService>();

            builder.RegisterType<SdaApplicationSettingsModel>()
                .As<ISdaApplicationSettingsModel>()
                .As<IApplicationSettingsModel>()
                .As<IServiceObject>();

            // The settings id "SecureDeviceAccessSettings" is the same entity name that
            // SecureDeviceAccessRequiredEntities looks for and assigns to the application
            // settings.
            builder.RegisterType<ApplicationSettingsRepository<ISdaApplicationSettingsModel>>()
                .WithParameter(new NamedParameter(SettingsId, "SecureDeviceAccessSettings"))
                .As<IApplicationSettingsRepository<ISdaApplicationSettingsModel>>();

            builder.RegisterType<SdaApplicationSettingsModelFactory>().As<IApplicationSettingsModelFactory<ISdaApplicationSettingsModel>>();

            // Same settings id as the repository, but tagged with the project-setting category and
            // SdaApplicationSettingsModel, apart from the project-part parser above.
            builder.RegisterType<ApplicationSettingsEntityParser<ISdaApplicationSettingsModel>>()
                .WithParameter(new NamedParameter(SettingsId, "SecureDeviceAccessSettings"))
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m =>
                {
                m.For(s => s.Category, EntityType.ProjectSetting);
                    m.For(s => s.Model, typeof(SdaApplicationSettingsModel));
                });

            // SdaReEncryption takes a Func<string, ICryptographyHelper>, which Autofac can
            // generate as a delegate factory that passes the string as a typed parameter when
            // resolving the helper.
            builder.RegisterType<SdaReEncryption>().As<IReEncryptionService>();
        }
    }
}
