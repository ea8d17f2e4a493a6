/*
 * Fills an Autofac ContainerBuilder with the services for erasing sensitive data on export, for
 * opening, validating and managing projects, for project validation rules and for users and user
 * groups. Each private static loader takes the builder and adds one group of registrations.
 * Registrations without a lifetime call are per dependency, so each resolve builds a new instance,
 * while those marked SingleInstance share one instance per container. Where several registrations
 * expose the same service, a plain resolve yields the default (normally the last registered) and
 * an IEnumerable resolve yields all of them.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using Autofac;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Project;
using Selsatia.Sollemex.Core.Security;
using Selsatia.Sollemex.Core.User.Model;
using Selsatia.Sollemex.Core.User.Service;
using Module = Autofac.Module;

namespace Selsatia.Sollemex.Core
{
    /// <summary>
    ///     Registers all dependent types of this module.
    /// </summary>
    public partial class CoreModuleRegistry : Module
    {
        #region Sensible data

        /// <summary>
        /// Adds the erasers used when exporting archives. Every eraser is exposed both as plain
        /// IEraser and under an EraserKindEnum key. Eight erasers use the PersonalData key and ten
        /// use SecretData, so a keyed collection resolve for SecretData yields ten erasers. A
        /// single keyed resolve yields only the last eraser registered under that key.
        /// </summary>
        private static void LoadSensibleDataEraserTypes(ContainerBuilder builder)
        {
            // Per dependency, so each IEraserService request gets a fresh service with its own
            // dependencies.
            builder
                .RegisterType<Export.SensibleDataEraser.EraserService>()
                .As<Export.SensibleDataEraser.Interfaces.IEraserService>();

            builder
                .RegisterType<Export.SensibleDataEraser.EraserServiceFactory>()
                .As<Export.SensibleDataEraser.Interfaces.IEraserServiceFactory>();

            // The two archive entry wrappers are per dependency, so each resolve gives a separate
            // wrapper instance.
            builder
                .RegisterType<Export.SensibleDataEraser.XmlArchiveEntryWrapper>()
                .As<Export.SensibleDataEraser.Interfaces.IXmlArchiveEntry>();

            builder
                .RegisterType<Export.SensibleDataEraser.FileArchiveEntryWrapper>()
                .As<Export.SensibleDataEraser.Interfaces.IFileArchiveEntry>();

            // The As call adds this eraser to the unkeyed IEraser collection, and Keyed adds it to
            // the PersonalData group; both point at the same registration.
            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.UserModelPersonalDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.PersonalData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.UserModelSecretDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.SecretData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.ProjectModelPersonalDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.PersonalData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.ProjectModelSecretDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.SecretData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.SubDeviceModelPersonalDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.PersonalData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.SubDeviceModelSecretDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.SecretData);

            // Keyed as SecretData, like every other eraser whose key is SecretData here; its
            // grouping comes from this key, not from its name.
            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.AlarmSystemRuleDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.SecretData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.AlarmSystemRuleTargetPersonalDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.PersonalData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.AlarmSystemRuleTargetSecretDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.SecretData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.AddressesModelSecretDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.SecretData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.SecureDeviceAccessPersonalDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.PersonalData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.SecureDeviceAccessSecretDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.SecretData);

            // Keyed as SecretData; the eraser's key decides which group returns it.
            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.DualTecApplicationDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.SecretData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.DeviceModelPersonalDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.PersonalData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.DeviceModelSecretDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.SecretData);

            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.GenericComponentPersonalDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.PersonalData);

            // Keyed as PersonalData even though the type name carries neither kind; it joins the
            // PersonalData collection.
            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.AlarmSystemComponentDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.PersonalData);

            // Last SecretData registration, so a single keyed resolve for SecretData returns this
            // eraser rather than any earlier one.
            builder
                .RegisterType<Export.SensibleDataEraser.Erasers.CommissioningSnapshotsSecretModelDataEraser>()
                .As<Export.SensibleDataEraser.Interfaces.IEraser>()
                .Keyed<Export.SensibleDataEraser.Interfaces.IEraser>(
                    Export.SensibleDataEraser.EraserServiceFactory.EraserKindEnum.SecretData);
        }

        #endregion

        #region Projects

        /// <summary>
        /// Adds project lifecycle, parsing, current-project and template-cleaning services. Order
        /// matters in two places: CurrentProjectProvider must be registered under its name before
        /// the decorators that read that name, and later registrations of a shared service become
        /// its default.
        /// </summary>
        private static void LoadProjectTypes(ContainerBuilder containerBuilder)
        {
            containerBuilder
                .RegisterType<Project.Operations.ProjectOpenOperation>()
                .As<Contracts.Projects.IProjectOpenOperation>();

            containerBuilder
                .RegisterType<Project.Validation.ProjectValidator>()
                .As<Contracts.Projects.IProjectValidator>();

            // Registers the set type as itself with per-dependency lifetime, so every consumer
            // that takes a HashSet<IIdObject> gets its own instance instead of a shared one.
            containerBuilder
                .RegisterType<HashSet<IIdObject>>();

            // Singleton: every consumer shares one trigger service, so any state it keeps is
            // visible to all of them.
            containerBuilder
                .RegisterType<Project.Validation.ProjectValidationTriggerService>()
                .As<Contracts.Validation.IProjectValidationTriggerService>()
                .SingleInstance();

            containerBuilder
                .RegisterType<Project.Parsing.ProjectModelVersionParser>()
                .As<Interfaces.Project.IProjectModelVersionParser>();

            // One of several IEntityParser registrations. The strongly typed ParserMetaData lets
            // consumers resolving Meta<IEntityParser, ParserMetaData> or Lazy<IEntityParser,
            // ParserMetaData> pick a parser by Category or Model without creating every parser.
            containerBuilder
                .RegisterType<Project.Parsing.ProjectModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m =>
                {
                    // Sets the metadata property Category to the Project entity type; For stores
                    // the value under the property name taken from the lambda.
                    m.For(s =>
                        s.Category,
                        Universal.Types.EntityType.Project);

                    // Model metadata holds the concrete model type this parser produces.
                    m.For(s =>
                        s.Model,
                        typeof(Project.Managment.ProjectModel));
                });

            containerBuilder
                .RegisterType<ChangeLog.LastChangedProjectModel>()
                .As<Contracts.ChangeLog.Model.ILastChangedProjectModel>();

            // Per dependency, so each resolve creates a new ProjectModel. It is also added to the
            // IServiceObject collection next to the other model types below.
            containerBuilder
                .RegisterType<Project.Managment.ProjectModel>()
                .As<Contracts.Projects.IProjectModel>()
                .As<IServiceObject>();

            containerBuilder
                .RegisterType<Project.Operations.ProjectDuplicateService>()
                .As<Contracts.Projects.Operations.IProjectDuplicateService>();

            // Singleton, so all callers share one close operation instance.
            containerBuilder
                .RegisterType<CloseProjectOperation>()
                .As<Contracts.Projects.ICloseProjectOperation>()
                .SingleInstance();

            containerBuilder
                .RegisterType<Project.Export.ProjectExportViewModel>()
                .As<Contracts.Projects.Export.IProjectExportViewModel>();

            containerBuilder
                .RegisterType<Project.Export.ProjectExportViewModelResultNotifier>()
                .As<Project.Export.IProjectExportViewModelResultNotifier>();

            containerBuilder
                .RegisterType<Project.Export.ProjectOpener>()
                .As<Project.Export.IProjectOpener>();

            containerBuilder
                .RegisterType<Project.Export.ApplicationDisabler>()
                .As<Project.Export.IApplicationDisabler>();

            containerBuilder
                .RegisterType<Project.Operations.ProjectImportOperation>()
                .As<Contracts.Projects.Operations.IProjectImportOperation>();

            containerBuilder
                .RegisterType<DeviceUpdateManager>()
                .As<Contracts.Device.IDeviceUpdateManager>();

            containerBuilder
                .RegisterType<Project.Operations.GetActiveProjectOperation>()
                .As<Contracts.Projects.Operations.IGetActiveProjectOperation>();

            containerBuilder
                .RegisterType<Project.Operations.GetProjectConfigurationOperation>()
                .As<Contracts.Projects.Operations.IGetProjectConfigurationOperation>();

            // Base current-project provider. It is a singleton, and PreserveExistingDefaults keeps
            // any earlier ICurrentProjectProvider as default. The name registration is the handle
            // the password decorator wraps.
            containerBuilder
                .RegisterType<Project.CurrentProjectProvider>()
                .As<Contracts.ICurrentProjectProvider>()
                .SingleInstance()
                .PreserveExistingDefaults()
                .Named<Contracts.ICurrentProjectProvider>(nameof(Project.CurrentProjectProvider));

            // Wraps the named base provider in ProjectPasswordDecorator. The Lazy dependencies are
            // resolved only when their Value is first read, not when the decorator is built. The
            // decorator registration is in turn named so the next decorator can wrap it.
            containerBuilder
                .RegisterDecorator<Contracts.ICurrentProjectProvider>((c, inner) =>
                        new ProjectPasswordDecorator(
                            inner,
                            c.Resolve<Lazy<Contracts.Projects.IPasswordCheck>>(),
                            c.Resolve<Lazy<Contracts.Security.IProjectPasswordService>>()),
                    fromKey: nameof(Project.CurrentProjectProvider))
                .Named<Contracts.ICurrentProjectProvider>(nameof(Project.ProjectPasswordDecorator));

            // Outer layer of the chain base provider → password decorator → metadata provider.
            // Being the last default ICurrentProjectProvider registration, it is what an unnamed
            // resolve returns. Without a lifetime call, a new wrapper is built per resolve around
            // the shared base singleton.
            containerBuilder
                .RegisterDecorator<Contracts.ICurrentProjectProvider>((c, inner) =>
                        new Project.CurrentProjectMetadataProvider(
                            inner,
                            c.Resolve<Contracts.ProjectMetadata.IPortManager>(),
                            c.Resolve<IRepositoryFactory>()),
                    fromKey: nameof(Project.ProjectPasswordDecorator));

            // Supplies the IPasswordCheck that the password decorator resolves lazily.
            containerBuilder
                .RegisterType<ProjectPasswordDecorator.PasswordCheck>()
                .As<Contracts.Projects.IPasswordCheck>();

            // One of two IAdditionalOpenProjectOperation registrations. An IEnumerable resolve
            // gets both DeviceUnlocker and ProjectPasswordValidityObserver, while a single resolve
            // gets only the later one.
            containerBuilder
                .RegisterType<DeviceUnlocker>()
                .As<Contracts.Projects.IAdditionalOpenProjectOperation>();

            containerBuilder
                .RegisterType<Project.CurrentProjectProvider.SystemSettingsRetriever>()
                .As<Contracts.ISystemSettingsRetriever>();

            containerBuilder
                .RegisterType<Universal.Helper.CryptographyHelper>()
                .As<Universal.Interfaces.Helper.ICryptographyHelper>();

            // The settings model is registered both as its interface and as an IServiceObject, so
            // it also appears in the IServiceObject collection.
            containerBuilder
                .RegisterType<ProjectSettingModel>()
                .As<IApplicationSettingsModel>()
                .As<IServiceObject>();

            containerBuilder
                .RegisterType<CoreObjects.ApplicationModel>()
                .As<Contracts.IApplicationModel>()
                .As<IServiceObject>();

            // Required-entity manager, its creation buffer and the entity updater are all per
            // dependency, so buffered state is not shared between resolves.
            containerBuilder.RegisterType<CoreRequiredEntities>().As<Contracts.IRequiredEntitiesManager>();
            containerBuilder.RegisterType<RequiredEntitiesCreationBuffer>().As<Contracts.IRequiredEntitiesCreationBuffer>();
            containerBuilder.RegisterType<Project.Operations.ProjectEntityUpdater>().As<Interfaces.Project.IProjectEntityUpdater>();

            containerBuilder.RegisterType<ProjectNameResolver>().As<Contracts.Navigation.IBreadCrumbNameResolver>();

            // Two IProjectTemplateCleaner registrations follow. A collection resolve runs both
            // cleaners, while a single resolve returns ProjectTemplateDeviceCleaner.
            containerBuilder.RegisterType<ProjectTemplateCleaner>().As<Contracts.Projects.IProjectTemplateCleaner>();
            containerBuilder.RegisterType<Device.ProjectTemplateDeviceCleaner>()
                .As<Contracts.Projects.IProjectTemplateCleaner>();
            containerBuilder.RegisterType<Device.DeviceRepository>().As<Contracts.Device.IDeviceRepository>();
            containerBuilder.RegisterType<Device.EntityFactory>().As<Device.IEntityFactory>();
            containerBuilder.RegisterType<Device.KeyedAssocEntry>().As<Contracts.Device.IKeyedAssociationLink>();
            containerBuilder.RegisterType<Device.CommissioningUploadGuidProvider>()
                .As<Contracts.Device.ICommissioningUploadGuidProvider>();
            containerBuilder.RegisterType<Device.RemoveOperation>()
                .As<Interfaces.Import.GdsProjectDataCompleter.IDeviceRepositoryRemoveOperation>();
            containerBuilder.RegisterType<Device.ProjectPatcher>().As<Contracts.Device.IProjectPatcher>();
            containerBuilder.RegisterType<Device.ProjectModelFetcher>()
                .As<Contracts.Commissioning.IProjectModelFetcher>();
            containerBuilder.RegisterType<Device.EntryXmlContentPatcher>().As<Interfaces.IEntryPatcher>();

            // Singleton password service; PreserveExistingDefaults leaves an earlier
            // IProjectPasswordService registration, if any, as the default.
            containerBuilder.RegisterType<ProjectPasswordService>().As<Contracts.Security.IProjectPasswordService>()
                .SingleInstance().PreserveExistingDefaults();
            // Second IAdditionalOpenProjectOperation, registered after DeviceUnlocker, so a
            // collection resolve yields both in that order.
            containerBuilder.RegisterType<ProjectPasswordValidityObserver>()
                .As<Contracts.Projects.IAdditionalOpenProjectOperation>();

            containerBuilder.RegisterType<Project.Validation.SyriTroCompatibilityValidator>()
                .As<Contracts.Projects.ISyriTroCompatibilityValidator>();
        }

        /// <summary>
        /// Adds device restrictions, result factory and signature, certificate and license
        /// validators, all as singletons.
        /// </summary>
        private static void LoadValidationServiceTypes(ContainerBuilder containerBuilder)
        {
            // One registration exposes both restriction interfaces, so the same single instance
            // serves IDeviceRestriction and IProjectTemplateDeviceRestriction.
            containerBuilder.RegisterType<Validation.NumberOfDevicesRestriction>()
                .As<Contracts.Validation.IDeviceRestriction>()
                .As<Contracts.Validation.IProjectTemplateDeviceRestriction>()
                .SingleInstance();

            // Second restriction on both interfaces. A collection resolve of either interface
            // yields NumberOfDevicesRestriction and DeviceIntercomRestriction.
            containerBuilder.RegisterType<Validation.DeviceIntercomRestriction>()
                .As<Contracts.Validation.IDeviceRestriction>()
                .As<Contracts.Validation.IProjectTemplateDeviceRestriction>()
                .SingleInstance();

            containerBuilder.RegisterType<Validation.RestrictionResultFactory>()
                .As<Contracts.Validation.IRestrictionResultFactory>()
                .SingleInstance();

            // PreserveExistingDefaults means an IXmlSignatureValidationService registered earlier
            // remains the default instead of this one.
            containerBuilder.RegisterType<Validation.XmlSignatureValidationService>()
                .As<Contracts.Validation.IXmlSignatureValidationService>()
                .SingleInstance()
                .PreserveExistingDefaults();

            // Same rule as the XML validator: an earlier certificate chain validator keeps
            // priority.
            containerBuilder.RegisterType<Validation.CertificateChainValidationService>()
                .As<Contracts.Validation.ICertificateChainValidationService>()
                .SingleInstance()
                .PreserveExistingDefaults();

            // Unlike the two validators above, this one has no PreserveExistingDefaults, so it
            // becomes the default even if another registration exists earlier.
            containerBuilder.RegisterType<Licensing.LicenseSignatureValidationService>()
                .As<Contracts.Licensing.ILicenseSignatureValidationService>()
                .SingleInstance();

        }

        #endregion

        #region Users

        /// <summary>
        /// Adds user and user group parsers, models and services, following the same
        /// parser-with-metadata pattern as projects.
        /// </summary>
        private static void LoadUserTypes(ContainerBuilder containerBuilder)
        {
            // Joins the IEntityParser collection with User category metadata, so a consumer
            // filtering by Category finds it next to the project parser.
            containerBuilder
                .RegisterType<UserModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m =>
                {
                    m.For(s =>
                        s.Category,
                        Universal.Types.EntityType.User);

                    m.For(s =>
                        s.Model,
                        typeof(UserModel));
                });

            // Parser for user groups, distinguished from the user parser only by its Category and
            // Model metadata values.
            containerBuilder
                .RegisterType<UserGroupModelParser>()
                .As<IEntityParser>()
                .WithMetadata<ParserMetaData>(m =>
                {
                    m.For(s =>
                        s.Category,
                        Universal.Types.EntityType.UserGroup);

                    m.For(s =>
                        s.Model,
                        typeof(UserGroupModel));
                });

            // Both user models are per dependency and also added to the IServiceObject collection.
            containerBuilder
                .RegisterType<UserModel>()
                .As<Contracts.User.Model.IUserModel>()
                .As<IServiceObject>();

            containerBuilder
                .RegisterType<UserGroupModel>()
                .As<Contracts.User.Model.IUserGroupModel>()
                .As<IServiceObject>();

            // UserService and UserRestriction are per dependency, so each consumer gets its own
            // instance.
            containerBuilder
                .RegisterType<UserService>()
                .As<Contracts.User.Service.IUserService>();

            containerBuilder
                .RegisterType<UserRestriction>()
                .As<Contracts.User.Service.IUserRestriction>();

        }

        #endregion
    }
}
