using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Xml.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.LogicModule.Editor.Contracts.Public;
using Sollemex.LogicModule.Editor.Controller;
using Sollemex.LogicModule.Editor.Engine;
using Sollemex.LogicModule.Editor.Factorys;
using Sollemex.LogicModule.Editor.Models;
using Sollemex.LogicModule.Editor.ViewModels;
using Sollemex.Tests.Shared;
using Xunit;

namespace Sollemex.LogicModule.Editor.Tests
{
	/// <summary>
	/// Page management on the configuration service that the host manager starts on this machine, through the real
	/// client, Core's repository factory and the editor's classes as LogicEditorModuleRegistry registers them.
	/// </summary>
	public class PageManagementTests
	{
		private static readonly Lazy<Selsatia.Service.HostManager.ServiceManagerConfiguration> HostManager =
			new Lazy<Selsatia.Service.HostManager.ServiceManagerConfiguration>(() => Selsatia.Sollemex.Core.Ui.Tests.HostManagerOnThisMachine.Start("logicpages"));

		[Fact]
		public void CreatedPageIsRenamedAndTaggedOnTheService()
		{
			HostManager.Value.ToString();
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			// The factory gets the logic model read through the client's cache: the editor's own lookup (RetrieveLogicModel) fills
			// the repository's typed collections, whose SelsatiaObservableCollection.OnCollectionChanged names WPF's ListCollectionView.
			var logicModelOnly = new Mock<ILogicEditorRepositoryService>();
			var container = Build(settings.Object, logicModelOnly.Object);
			var projectId = ProjectOnTheService.Create(container, settings.Object);

			var cache = container.Resolve<IObjectCacheFacade>();
			var application = cache.GetModelCollection($"projects/${projectId}/applications").OfType<IApplicationModel>().Single(a => a.Type == ApplicationType.Logic);
			var logic = cache.GetModelCollection(IdObject.GetChildCollectionUri(application.Id.UriString, QualifiedName.Logic)).OfType<LogicModel>().Single();
			logicModelOnly.Setup(r => r.RetrieveLogicModel()).Returns(logic);

			var page = container.Resolve<ILogicPageFactory>().Create(Guid.Empty.ToString(), new List<string>());
			container.Resolve<ILogicPageManagementController>().Rename(new Collection<LogicPageModel> { page }, "Heating");
			container.Resolve<ILogicPageTagController>().AddTags(new[] { page }, new[] { "floor" });

			var client = new HttpClient { DefaultRequestHeaders = { Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes("test:test"))) } };
			var stored = XElement.Parse(client.GetStringAsync(settings.Object.ServiceUri + page.Id.UriString).Result).Descendants().ToLookup(e => e.Name.LocalName, e => e.Value);
			Assert.StartsWith(logic.Id.UriString + "/logicpages/$", page.Id.UriString);
			Assert.Equal(new[] { "Heating", Guid.Empty.ToString(), "floor" }, new[] { stored["LogicPageName"].Single(), stored["DeviceId"].Single(), stored["Tags"].Single() });
		}

		/// <summary>
		/// The logic application's entry of the project scope page saves its switch when the check box runs its command:
		/// the project's settings, read again from the service, hold it.
		/// </summary>
		[Fact]
		public void LogicEntrySwitchedOnIsSavedIntoTheProjectSettings()
		{
			HostManager.Value.ToString();
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var container = Build(settings.Object, Mock.Of<ILogicEditorRepositoryService>());
			var projectId = ProjectOnTheService.Create(container, settings.Object);
			var entry = ProjectOnTheService.Entry<LogicEditorSettingsViewModel>(container.Resolve<IRepositoryFactory>(), ProjectOnTheService.Setting(container, projectId, "LogicEditorSettings"));
			Assert.False(entry.IsActive);

			entry.IsActive = true;
			entry.SaveIsActiveCommand.Execute(null);

			Assert.True(ProjectOnTheService.Setting(Build(settings.Object, Mock.Of<ILogicEditorRepositoryService>()), projectId, "LogicEditorSettings").IsActive);
		}

		/// <summary>
		/// The client and Core as the program registers them, and what the registry registers for page management; the
		/// services the shell and the other modules hand in that this path doesn't use are mocks.
		/// </summary>
		private static IContainer Build(ISettingsModel settings, ILogicEditorRepositoryService logicModelOnly)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			foreach (var absent in new Mock[] { new Mock<IDeviceConstraintsController>(), new Mock<IEditorNodeRuntimeFactory>() })
			{
				builder.RegisterInstance(absent.Object).As(absent.GetType().GetGenericArguments()[0]);
			}

			// From LogicEditorModuleRegistry.Load (which names WPF views and does not load under Mono).
			builder.RegisterType<LogicPageParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.LogicPage)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(LogicPageModel)));
			builder.RegisterType<DeviceTileParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.DeviceTile)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(DeviceTileModel)));
			builder.RegisterType<LogicModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.Logic)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(LogicModel)));
			builder.RegisterType<DeviceTileModel>().As<IDeviceTileModel>().As<IServiceObject>();
			builder.RegisterType<LogicModel>().As<ILogicModel>().As<IServiceObject>();
			builder.RegisterType<LogicEditorRequiredEntities>().As<IModuleRequiredEntities>();
			builder.RegisterType<LogicPageFactory>().As<ILogicPageFactory>().WithParameter(TypedParameter.From(logicModelOnly));
			builder.RegisterType<LogicPageDuplicationController>().As<ILogicPageDuplicationController>();
			builder.RegisterType<LogicEditorRepositoryService>().As<ILogicEditorRepositoryService>();
			builder.RegisterType<LogicPageManagementController>().As<ILogicPageManagementController>().SingleInstance();
			builder.RegisterType<LogicPageTagController>().As<ILogicPageTagController>().SingleInstance();
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}
