using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Moq;
using Selsatia.Service.HostManager;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Components;
using Selsatia.Sollemex.Core.Contracts.Parameter;
using Selsatia.Sollemex.Core.Contracts.ProjectConverter;
using Selsatia.Sollemex.Core.Contracts.ProjectCreation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Factories;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Firmware;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Mandatory;
using Selsatia.Sollemex.Core.Project.ProjectConverter.Template.Rules.Runtime;
using Selsatia.Sollemex.Core.Project.ProjectCreation;
using Selsatia.Sollemex.Core.Project.ProjectCreation.CreateAssociationOperations;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Xunit;

namespace Selsatia.Sollemex.Core.Project.Tests
{
	/// <summary>
	/// Creating a project from a template against the configuration service that the host manager starts on this
	/// machine, through Core and the classes CoreProjectModuleRegistry registers for it.
	/// </summary>
	public class ProjectCreationTests
	{
		private const string Template = "<root><fileFormatVersion>1.0</fileFormatVersion><projectName>Villa</projectName><exportToolName>Planner</exportToolName><exportToolVersion>2.1</exportToolVersion>" +
			"<exportToolManufacturer>Selsatia</exportToolManufacturer><locations><location><id>1</id><name>Villa</name><type>Building</type></location></locations>" +
			"<projectSettings><visualizationSettings>false</visualizationSettings></projectSettings></root>";

		[Fact]
		public async Task TemplateBecomesAProjectOnTheService()
		{
			var root = Path.Combine(Path.GetTempPath(), "projectcreation-" + Guid.NewGuid());
			var manager = new ServiceManagerConfiguration
			{
				DatabaseRootPath = Directory.CreateDirectory(Path.Combine(root, "Databases")).FullName,
				MetadataRootPath = Directory.CreateDirectory(Path.Combine(root, "Metadata")).FullName,
				ManagerPort = FreePort(), NotificationPort = FreePort(), DefaultConfigurationServicePort = FreePort(),
				BaseUrl = "/service/configuration", SyncMode = "Full", JournalMode = "Delete"
			};
			ServiceHostManager.RegisterTypes(manager);
			ServiceHostManager.Run();
			var hostManager = $"http://127.0.0.1:{manager.ManagerPort}/service/configuration/";
			Universal.Properties.Settings.Default["HostManagerServiceUri"] = hostManager;
			var file = Path.GetTempFileName();
			File.WriteAllText(file, Template);

			var result = await Build().Resolve<IProjectCreationService>().CreateProjectFromTemplate(file);

			// Read back from the project's own service, and listed by the host manager.
			Assert.Equal(ConversionResultEnum.Success, result.Result);
			Assert.Equal("Villa", result.CreatedProject.EntityName);
			var client = new HttpClient { DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes("test:test"))) } };
			Assert.Contains("Villa", await client.GetStringAsync(hostManager + "ProjectMetadata/" + result.CreatedProject.Id.Id));
		}

		[Fact]
		public void MarkedParameterOfAChannelOfASubComponentRenumbersTheSiblingChannelsOfThatSubComponent()
		{
			var component = Mock.Of<IComponentModel>();
			var subComponent = Mock.Of<ISubComponentModel>();
			IChannelModel Channel(IGenericParameterModel address)
			{
				var parameters = new Mock<IGenericParameterModelBaseList>();
				parameters.As<IEnumerable<IGenericParameterModel>>().Setup(l => l.GetEnumerator()).Returns(() => new List<IGenericParameterModel> { address }.GetEnumerator());
				return Mock.Of<IChannelModel>(c => c.TypeUrn == "input" && c.Parameters == parameters.Object);
			}
			var changed = Mock.Of<IGenericParameterModel>(p => p.Key == "Address" && p.ValueString == "1");
			var siblingAddress = new Mock<IGenericParameterModel>();
			siblingAddress.Setup(p => p.Key).Returns("Address");
			siblingAddress.Setup(p => p.ValueString).Returns("1");
			var channel = Channel(changed);
			var sibling = Channel(siblingAddress.Object);
			// The channel's parents, nearest first, as the repository finds them: its sub-component, then that one's component.
			var repository = new Mock<IRepository>();
			repository.Setup(r => r.GetParent<IComponentModelBase>(channel)).Returns(subComponent);
			repository.Setup(r => r.GetParent<ISubComponentModel>(channel)).Returns(subComponent);
			repository.Setup(r => r.GetParent<IComponentModel>(channel)).Returns(component);
			repository.Setup(r => r.GetChildCollection<IChannelModel>(subComponent, QualifiedName.Channels)).Returns(new SelsatiaObservableCollection<IChannelModel>(new[] { channel, sibling }));
			repository.Setup(r => r.GetChildCollection<IChannelModel>(component, QualifiedName.Channels)).Returns(new SelsatiaObservableCollection<IChannelModel>());

			new AdditionalHostRelatedIntParameterUpdateOperation().Update(channel, changed, Mock.Of<Contracts.ProjectCreation.IParameter>(p => p.Name == "<Alt>Address"), null, repository.Object);

			siblingAddress.Verify(p => p.SetValue(2));
			repository.Verify(r => r.Update(sibling));
		}

		/// <summary>The registrations CoreProjectModuleRegistry makes for the template import (its Load does not run under Mono).</summary>
		private static IContainer Build()
		{
			var builder = new ContainerBuilder();
			builder.RegisterModule<ConfigurationServiceClientModuleRegistry>();
			builder.RegisterModule<CoreModuleRegistry>();
			var module = typeof(CoreProjectModule).Assembly;
			builder.RegisterType(module.GetType("Selsatia.Sollemex.Core.Project.ProjectCreation.ProjectCreationService", true)).As<IProjectCreationService>();
			builder.RegisterType<ProjectCreationOperation>().As<IProjectCreationOperation>();
			builder.RegisterType<ProjectScopeCreationOperation>().As<IProjectScopeCreationOperation>();
			builder.RegisterType<TypedElementCreationOperation>().As<ITypedElementCreationOperation>();
			builder.RegisterType<DeviceCreationOperation>().As<IDeviceCreationOperation>();
			builder.RegisterType<ChannelRefActivationOperation>().As<IChannelRefActivationOperation>();
			builder.RegisterType<ComponentCreationOperation>().As<IComponentCreationOperation>();
			builder.RegisterType<FunctionCreationOperation>().As<IFunctionCreationOperation>();
			builder.RegisterType<DatapointCreationOperation>().As<IDatapointCreationOperation>();
			builder.RegisterType<ParameterAdaptionOperation>().As<IParameterAdaptionOperation>();
			builder.RegisterType<ParameterUpdateOperation>().As<IParameterUpdateOperation>();
			builder.RegisterType<AssociationCreationOperation>().As<IAssociationCreationOperation>();
			builder.RegisterType<CreateDeviceToLocationAssociationOperation>().As<ICreateAssociationOperation>();
			builder.RegisterType<UserCreationOperation>().As<IUserCreationOperation>();
			builder.RegisterType<ProjectConverter.Json.JsonFactory>().As<ProjectConverter.Json.IJsonFactory>();
			builder.RegisterType<ProjectConverter.Terminal.TerminalFactory>().As<ProjectConverter.Terminal.ITerminalFactory>();
			builder.RegisterType<ProjectTemplateMandatoriesValidator>().As<IProjectTemplateContentValidator>();
			builder.RegisterType<ProjectTemplateFirmwareValidator>().As<IProjectTemplateContentValidator>();
			builder.RegisterType<ProjectTemplateFirmwareVisualizationValidator>().As<IProjectTemplateFirmwareContentValidator>();
			builder.RegisterType<ProjectTemplateRuntimeValidator>().As<IProjectTemplateContentValidator>();
			builder.RegisterType<ProjectTemplateValidator>().As<IProjectTemplateValidator>();
			builder.RegisterType<ProjectTemplateFactory>().As<IProjectTemplateFactory>();
			builder.RegisterType<ProjectTemplateSettingsFactory>().Keyed<IProjectTemplatePartFactory>(typeof(IProjectSettings));
			builder.RegisterType<ProjectTemplateTypedElementsFactory>().Keyed<IProjectTemplatePartFactory>(typeof(ITypedElement));
			builder.RegisterType<ProjectTemplateDevicesFactory>().Keyed<IProjectTemplatePartFactory>(typeof(IDevice));
			builder.RegisterType<ProjectTemplateVisualizationFactory>().Keyed<IProjectTemplatePartFactory>(typeof(IFunction));
			builder.RegisterType<ProjectTemplateUsersFactory>().Keyed<IProjectTemplatePartFactory>(typeof(IUser));
			builder.RegisterType<ProjectConverter.Template.Parser.ConfigurationParserV1>().As<ProjectConverter.Template.Parser.IConfigurationParser>();
			// The KNX project part that Core's required entities create, as KnxDevicesModuleRegistry (031) registers it.
			builder.RegisterType<KnxProjectPartModel>().As<IKnxSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			builder.RegisterType<KnxProjectPartModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectPart))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(KnxProjectPartModel)));
			builder.RegisterType<Prism.Events.EventAggregator>().As<Prism.Events.IEventAggregator>().SingleInstance();
			builder.RegisterInstance(new HostSettings()).As<ISettingsModel>();
			builder.RegisterInstance(new ProgramVersion()).As<Contracts.IComponentVersions>();
			builder.RegisterInstance(new HostApplicationSettings()).As<Universal.IApplicationSettings>();
			// As the program's bootstrapper (019 BootstrapperBase) registers them.
			builder.RegisterType<FilteredCollectionFactory>().As<IFilteredCollectionFactory>().SingleInstance();
			builder.RegisterGeneric(typeof(FilteredCollection<>)).As(typeof(IFilteredCollection<>));
			// What Core.Ui (012), the device packages (052) and the other modules register beside Core and this module.
			var core = typeof(CoreModuleRegistry).Assembly;
			AbsentServices.Register(builder, typeof(TypedElementCreationOperation), typeof(DeviceCreationOperation), typeof(ComponentCreationOperation), typeof(FunctionCreationOperation),
				typeof(DatapointCreationOperation), typeof(ChannelRefActivationOperation), typeof(ParameterUpdateOperation), typeof(ParameterAdaptionOperation), typeof(AssociationCreationOperation),
				typeof(CreateDeviceToLocationAssociationOperation), typeof(UserCreationOperation), typeof(ProjectScopeCreationOperation), typeof(ProjectTemplateFirmwareValidator),
				typeof(ProjectTemplateRuntimeValidator), typeof(ProjectTemplateMandatoriesValidator), typeof(ProjectTemplateDevicesFactory), typeof(ProjectTemplateVisualizationFactory),
				typeof(ProjectConverter.Json.JsonFactory), typeof(ProjectConverter.Terminal.TerminalFactory),
				core.GetType("Selsatia.Sollemex.Core.Components.ComponentService", true), core.GetType("Selsatia.Sollemex.Core.Components.ComponentModelFactory", true),
				core.GetType("Selsatia.Sollemex.Core.Validation.DeviceIntercomRestriction", true), core.GetType("Selsatia.Sollemex.Core.Parameter.ParameterDependencyService", true),
				core.GetType("Selsatia.Sollemex.Core.Tags.TagFactory", true), core.GetType("Selsatia.Sollemex.Core.SlotDefinitions.SlotParameterFactory", true));
			// What needs WPF, which Mono lacks: Core's device list (the project password service reaches it too) and closing a
			// project, which resets the views. The template holds no device, no password is set and no project is open.
			AbsentServices.Replace(builder, typeof(Contracts.Device.IDevicesCollectionProvider), typeof(Contracts.Security.IProjectPasswordService),
				typeof(Contracts.Projects.ICloseProjectOperation));
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}

		private static int FreePort()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			var port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>
		/// The program's version, which the shell's file version gives (no project sets one yet): the template asks for
		/// 4.4 or later.
		/// </summary>
		private class ProgramVersion : Contracts.IComponentVersions
		{
			public Version DataModel => Universal.Version.ComponentVersions.DataModel;

			public Version Obvobex => new Version(4, 4);

			public bool ObvobexIsToOld(Contracts.Projects.IProjectVersion datamodelVersion) => false;
		}

		/// <summary>The application settings the shell reads from its configuration: only the proxy choice is read here.</summary>
		private class HostApplicationSettings : Universal.IApplicationSettings
		{
			public string DevicePackagesReleaseNotesUrl => string.Empty;

			public string ObvobexReleaseNotesUrl => string.Empty;

			public Uri ReleaseInformationUri => null;

			public uint SdaTimeout => 10000;

			public bool IgnoreProxyForDeviceCommunication => true;
		}

		/// <summary>The settings model the program's shell registers: the port manager points ServiceUri at the project's service.</summary>
		private class HostSettings : ISettingsModel
		{
			public string UserName { get; set; } = "test";
			public DataPointDisplayStyleEnum DataPointDisplayStyle { get; set; }
			public SelsatiaObservableCollection<string> ServiceUris { get; } = new SelsatiaObservableCollection<string>();
			public string ServiceUri { get; set; }
			public string ServiceUriStringForIntegrationTests { get; set; }
			public void AddConfirmedObvobexVersionInfo(Version version) { }
		}
	}
}
