using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Xml.Linq;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.ProjectMetadata;
using Selsatia.Sollemex.Core;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.ProjectSettings;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;

namespace Sollemex.Tests.Shared
{
	/// <summary>
	/// A project on the configuration service of the host manager on this machine, made as the program makes one, and its
	/// project scope entries.
	/// </summary>
	internal static class ProjectOnTheService
	{
		/// <summary>
		/// The client and Core as the program registers them, and the parser of Core's settings model (which the project's
		/// creation makes) as the logic editor's registry registers it; the services the shell and the other modules hand in that
		/// these paths don't use are mocks.
		/// </summary>
		internal static ContainerBuilder ClientAndCore(ISettingsModel settings)
		{
			var builder = new ContainerBuilder();
			builder.RegisterModule<ConfigurationServiceClientModuleRegistry>();
			builder.RegisterModule<CoreModuleRegistry>();
			builder.RegisterType<Prism.Events.EventAggregator>().As<Prism.Events.IEventAggregator>().SingleInstance();
			builder.RegisterInstance(settings);
			builder.RegisterInstance(Mock.Of<Selsatia.Sollemex.Universal.IApplicationSettings>());
			builder.RegisterInstance(Mock.Of<ICurrentProjectProvider>());
			builder.RegisterInstance(Mock.Of<IAsyncResultNotifier>());
			builder.RegisterType<ApplicationSettingsEntityParser<IApplicationSettingsModel>>().WithParameter("settingsId", "LogicEditorSettings").As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectSetting)).WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(ProjectSettingModel)));
			return builder;
		}

		/// <summary>
		/// Creates the project on the service, points the settings at the project's service and creates the project
		/// entity with what the module registered last requires. With withCore, Core's required entities manager makes them, as
		/// the program does: Core's own (project part, users, groups, zones) first, handed to every module registered. With
		/// settingOnly, the project gets only the module's settings entry of that name, as they make it (inactive). Returns the
		/// project's id.
		/// </summary>
		internal static string Create(IContainer container, ISettingsModel settings, string settingOnly = null, bool withCore = false)
		{
			var projectId = Guid.NewGuid().ToString();
			container.Resolve<IMetadataConfigurationServiceManager>().CreateProject(new XElement(XmlNamespace.Configuration + "Project",
				new XElement(XmlNamespace.Configuration + "EntityId", projectId), new XElement(XmlNamespace.Configuration + "Name", "Villa")));
			settings.ServiceUri = $"http://127.0.0.1:{container.Resolve<IMetadataConfigurationServiceManager>().GetPort(projectId)}/service/configuration/";
			using (var repository = container.Resolve<IRepositoryFactory>().CreateRepository())
			{
				container.Resolve<IModelCreator>().CreateWithGuid<IProjectModel>(repository, new IdObject(string.Empty), QualifiedName.Projects, projectId, p => p.EntityName = "Villa",
					p => p.Version = p.DataModelVersion = Selsatia.Sollemex.Universal.Version.ComponentVersions.DataModel, p => p.CurrentProjectBackground = new[] { "255", "0", "0", "0" },
					p => p.RestDataModel = container.Resolve<IDataModel>().CurrentDataModelXml);
				var project = new IdObject("projects/$" + projectId, projectId);
				if (withCore)
					container.Resolve<IRequiredEntitiesManager>().EnsureRequiredEntitiesExist(repository, project, true);
				else if (settingOnly == null)
					container.Resolve<IModuleRequiredEntities>().EnsureRequiredEntitiesExist(repository, project, new Dictionary<object, IEntityModel>(), true);
				else
					container.Resolve<IModelCreator>().GetOrCreate<IApplicationSettingsModel>(repository, project, QualifiedName.ProjectSettings, true, s => s.EntityName.Equals(settingOnly),
						s => { s.EntityName = settingOnly; s.IsActive = false; });
				repository.CreateProject();
			}

			return projectId;
		}

		/// <summary>
		/// The project's application setting of that name as the service holds it, read through the client's cache:
		/// ApplicationSettingsRepository reads the repository's typed collection, which names WPF's ListCollectionView.
		/// </summary>
		internal static IApplicationSettingsModel Setting(IContainer container, string projectId, string name) =>
			container.Resolve<IObjectCacheFacade>().GetModelCollection($"projects/${projectId}/projectsettings").OfType<IApplicationSettingsModel>().Single(s => s.EntityName == name);

		/// <summary>
		/// A project scope entry showing the setting. Its constructors observe through WPF's PropertyChangedEventManager,
		/// which Mono's WindowsBase leaves unimplemented: the entry is made with the item base's constructor alone (which
		/// makes SaveIsActiveCommand) and given the repository factory and the model its refresh reads.
		/// </summary>
		internal static T Entry<T>(IRepositoryFactory repositoryFactory, IApplicationSettingsModel setting, string settingProperty = "ApplicationSettingModel") where T : ProjectScopeItemViewModelBase
		{
			var entry = (T)FormatterServices.GetUninitializedObject(typeof(T));
			typeof(ProjectScopeItemViewModelBase).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(entry, null);
			typeof(T).GetField("repositoryFactory", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(entry, repositoryFactory);
			typeof(T).GetProperty(settingProperty).SetValue(entry, setting);
			entry.IsActive = setting.IsActive;
			return entry;
		}

		/// <summary>
		/// The entries of the end's association feed as the service lists them (the client's association collections observe
		/// through WPF's weak events, which Mono leaves unimplemented).
		/// </summary>
		internal static string[] AssociationEntries(this ICurrentSelectedServiceProvider service, IIdObject end, QualifiedName association) =>
			service.Read(IdObject.GetChildCollectionUri(end.UriString, association)).DataResponse.Elements().Select(e => e.ToString()).ToArray();

		/// <summary>
		/// A repository with the created items, as the device module makes its own: the typed collections it hands out are copies
		/// (one that followed the cache would hand the saved changes to WPF's ListCollectionView, which Mono lacks).
		/// </summary>
		internal static IRepositoryWithNewItems RepositoryWithNewItems(IContainer container) =>
			container.Resolve<Func<IRepository, bool, IRepositoryWithNewItems>>()(container.Resolve<IRepositoryFactory>().CreateRepository(), false);
	}
}
