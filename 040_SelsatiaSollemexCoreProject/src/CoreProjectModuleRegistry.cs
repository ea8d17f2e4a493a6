/*
 * Registers the core project services with an Autofac container: project creation and its
 * association and parameter steps, report serializers, view models, and the JSON, terminal and
 * template converters with their parsers, factories and validators. Autofac calls Load when this
 * module is added to a ContainerBuilder, before the container is built. No lifetime is set on any
 * registration, so by Autofac's default each resolution creates a new instance. Where several
 * implementations share one service, resolving an IEnumerable of that service returns all of them
 * in registration order, while a single resolution returns the one registered last.
 */
namespace Selsatia.Sollemex.Core.Project
{
    using Autofac;

    using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
    using Selsatia.Sollemex.Core.Contracts.Projects;
    using Selsatia.Sollemex.Core.Project.ProjectConverter.Json.Parser;
    using Selsatia.Sollemex.Core.Project.ProjectConverter.Terminal.Parser;
    using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Factories;
    using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Parser;
    using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules;
    using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Firmware;
    using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Mandatory;
    using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Runtime;
    using Selsatia.Sollemex.Core.Project.ProjectCreation;
    using Selsatia.Sollemex.Core.Project.ProjectCreation.CreateAssociationOperations;
    using Selsatia.Sollemex.Core.Project.Serializer;
    using Selsatia.Sollemex.Core.Project.ViewModels;

    /// <summary>
    /// Autofac module whose registrations take effect only when it is registered with a
    /// ContainerBuilder.
    /// </summary>
    public class CoreProjectModuleRegistry : Module
    {
        #region Methods

        /// <inheritdoc/>
        protected override void Load(ContainerBuilder builder)
        {
            // Registered only as its own concrete type; the returned registration builder is not
            // used further, so it is discarded.
            _ = builder.RegisterType<CoreProjectModule>();
            builder.RegisterType<ProjectCreationService>().As<IProjectCreationService>();
            builder.RegisterType<ProjectCreationOperation>().As<IProjectCreationOperation>();
            builder.RegisterType<ProjectScopeCreationOperation>().As<IProjectScopeCreationOperation>();
            // The result type is registered too, so each resolution gets a fresh result object
            // rather than one shared across creation runs.
            builder.RegisterType<ProjectCreationResult>().As<IProjectCreationResult>();
            builder.RegisterType<TypedElementCreationOperation>().As<ITypedElementCreationOperation>();
            builder.RegisterType<DeviceCreationOperation>().As<IDeviceCreationOperation>();
            builder.RegisterType<ChannelRefActivationOperation>().As<IChannelRefActivationOperation>();
            builder.RegisterType<ComponentCreationOperation>().As<IComponentCreationOperation>();
            builder.RegisterType<FunctionCreationOperation>().As<IFunctionCreationOperation>();
            builder.RegisterType<DatapointCreationOperation>().As<IDatapointCreationOperation>();
            builder.RegisterType<ParameterAdaptionOperation>().As<IParameterAdaptionOperation>();
            builder.RegisterType<ParameterUpdateOperation>().As<IParameterUpdateOperation>();
            // Three implementations share IAdditionalParameterUpdateOperation: a consumer taking
            // IEnumerable gets channel, channel-ref and host-related int updates in that order,
            // while a single resolve returns the host-related one.
            builder.RegisterType<AdditionalChannelParameterUpdateOperation>().As<IAdditionalParameterUpdateOperation>();
            builder.RegisterType<AdditionalChannelRefParameterUpdateOperation>().As<IAdditionalParameterUpdateOperation>();
            builder.RegisterType<AdditionalHostRelatedIntParameterUpdateOperation>().As<IAdditionalParameterUpdateOperation>();
            builder.RegisterType<AssociationCreationOperation>().As<IAssociationCreationOperation>();
            // Five association operations share ICreateAssociationOperation, so a consumer taking
            // IEnumerable<ICreateAssociationOperation> receives device, component, function,
            // datapoint-view and zone associations in this order.
            builder.RegisterType<CreateDeviceToLocationAssociationOperation>().As<ICreateAssociationOperation>();
            builder.RegisterType<CreateComponentToLocationAssociationOperation>().As<ICreateAssociationOperation>();
            builder.RegisterType<CreateFunctionToLocationAssociationOperation>().As<ICreateAssociationOperation>();
            builder.RegisterType<CreateKnxDatapointToDatapointviewsAssociationOperation>().As<ICreateAssociationOperation>();
            builder.RegisterType<CreateLocationToZoneAssociationOperation>().As<ICreateAssociationOperation>();
            builder.RegisterType<ChannelRefActivationOperation>().As<IChannelRefActivationOperation>();
            builder.RegisterType<ProjectCreationResultViewModel>().As<IProjectCreationResultViewModel>();
            // Exposed under two services; since no sharing lifetime is set, resolving it as
            // IUnknownEntryViewModel and as IBusScanReportEntry gives two separate instances.
            builder.RegisterType<UnknownEntryViewModel>().As<IUnknownEntryViewModel>().As<IBusScanReportEntry>();
            builder.RegisterType<BusScanReportSerializer>().As<IBusScanReportSerializer>();
            builder.RegisterType<ProjectCreationReportSerializer>().As<IProjectCreationReportSerializer>();

            // Keyed with the integer 1 instead of As, so it is reached only through a keyed lookup
            // such as ResolveKeyed or IIndex<int, IConfigurationParser>, not through a plain
            // resolve.
            builder.RegisterType<ProjectConverter.Json.Parser.ConfigurationParserV1>().Keyed<ProjectConverter.Json.Parser.IConfigurationParser>(1);

            builder.RegisterType<ProjectConverter.Json.Parser.ConfigurationParserV1>().Keyed<ProjectConverter.Json.Parser.IConfigurationParser>(1);

            builder.RegisterType<ProjectConverter.Json.JsonFactory>().As<ProjectConverter.Json.IJsonFactory>();

            // Also keyed with 1, but keys are scoped to the service type, so this terminal
            // IConfigurationParser does not clash with the JSON parser's key.
            builder.RegisterType<ProjectConverter.Terminal.Parser.ConfigurationParserV1>().Keyed<ProjectConverter.Terminal.Parser.IConfigurationParser>(1);
            builder.RegisterType<TerminalMappingParser>().As<ITerminalMappingParser>();
            builder.RegisterType<ProjectConverter.Terminal.Rules.TerminalMappingService>().As<ProjectConverter.Terminal.Rules.ITerminalMappingService>();
            builder.RegisterType<ProjectConverter.Terminal.TerminalFactory>().As<ProjectConverter.Terminal.ITerminalFactory>();
            builder.RegisterType<TerminalProjectImportOperation>().As<ITerminalProjectImportOperation>();

            builder.RegisterType<FileImportProcessingViewModel>().As<IFileImportProcessingViewModel>();
            builder.RegisterType<FileImportResultViewModel>().As<IFileImportResultViewModel>();

            // The mandatory, firmware and runtime validators share
            // IProjectTemplateContentValidator, so a consumer taking all of them receives these
            // three.
            builder.RegisterType<ProjectTemplateMandatoriesValidator>().As<IProjectTemplateContentValidator>();
            builder.RegisterType<ProjectTemplateFirmwareValidator>().As<IProjectTemplateContentValidator>();
            // Registered under its own firmware-specific interface, so it is not part of the
            // IProjectTemplateContentValidator set above.
            builder.RegisterType<ProjectTemplateFirmwareVisualizationValidator>().As<IProjectTemplateFirmwareContentValidator>();
            builder.RegisterType<ProjectTemplateRuntimeValidator>().As<IProjectTemplateContentValidator>();
            builder.RegisterType<ProjectTemplateValidator>().As<IProjectTemplateValidator>();
            builder.RegisterType<ProjectConverter.Template.ProjectTemplateFactory>().As<ProjectConverter.Template.IProjectTemplateFactory>();
            // Part factories are keyed by a contract Type, so a caller picks the factory for a
            // template part by looking up, for example, typeof(IDevice).
            builder.RegisterType<ProjectTemplateSettingsFactory>().Keyed<ProjectConverter.Template.IProjectTemplatePartFactory>(typeof(IProjectSettings));
            builder.RegisterType<ProjectTemplateTypedElementsFactory>().Keyed<ProjectConverter.Template.IProjectTemplatePartFactory>(typeof(ITypedElement));
            builder.RegisterType<ProjectTemplateDevicesFactory>().Keyed<ProjectConverter.Template.IProjectTemplatePartFactory>(typeof(IDevice));
            // This factory's key is typeof(IFunction), so a lookup by IFunction returns
            // ProjectTemplateVisualizationFactory.
            builder.RegisterType<ProjectTemplateVisualizationFactory>().Keyed<ProjectConverter.Template.IProjectTemplatePartFactory>(typeof(IFunction));
            builder.RegisterType<ProjectTemplateUsersFactory>().Keyed<ProjectConverter.Template.IProjectTemplatePartFactory>(typeof(IUser));
            // Unlike the JSON and terminal parsers, the template parser is registered with As and
            // no key, so it is resolved directly.
            builder.RegisterType<ProjectConverter.Template.Parser.ConfigurationParserV1>().As<ProjectConverter.Template.Parser.IConfigurationParser>();
            builder.RegisterType<TemplateProjectImportOperation>().As<ITemplateProjectImportOperation>();
            builder.RegisterType<ProjectImportProcessingViewModel>().As<IProjectImportProcessingViewModel>();
            builder.RegisterType<ProjectImportFromDeviceProcessingViewModel>().As<IProjectImportFromDeviceProcessingViewModel>();

            builder.RegisterType<UserCreationOperation>().As<IUserCreationOperation>();
        }

        #endregion
    }
}
