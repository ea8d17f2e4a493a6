using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using Autofac.Builder;
using Autofac.Features.Metadata;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.ChangeLog.Models;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Navigation;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Export.SensibleDataEraser.Interfaces;
using Selsatia.Sollemex.Core.ProjectScope;
using Xunit;

// Core's registry swaps the process-wide Basic authentication module while it loads, so the test classes build
// their containers one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selsatia.Sollemex.Core.Tests
{
	/// <summary>
	/// Export, change log, project scope and navigation, through the services as
	/// CoreModuleRegistry wires them.
	/// </summary>
	public class ExportChangeLogScopeAndNavigationTests
	{
		private static readonly XNamespace Ns = "http://service.schema.selsatia.de/configuration";

		private const string ProjectEntry = "projects/$0a1b2c3d-0000-1111-2222-333344445555.xml";

		/// <summary>
		/// Core's registrations; startables are not started, since they need the other modules.
		/// The key factory comes from the commissioning module: here one that knows no key, so the
		/// DualTec eraser skips every entry.
		/// </summary>
		private static IContainer BuildCore()
		{
			var builder = new ContainerBuilder();
			builder.RegisterModule<CoreModuleRegistry>();
			builder.RegisterInstance<IKeyFactory>(new NoKeys());
			return builder.Build(ContainerBuildOptions.IgnoreStartableComponents);
		}

		private static MemoryStream Archive(string entryName, XElement content)
		{
			var stream = new MemoryStream();
			using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
			using (var entryStream = archive.CreateEntry(entryName).Open())
			{
				content.Save(entryStream);
			}

			stream.Position = 0;
			return stream;
		}

		private static XElement ReadEntry(Stream stream, string entryName)
		{
			stream.Position = 0;
			using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
			using (var entryStream = archive.GetEntry(entryName).Open())
			{
				return XElement.Load(entryStream);
			}
		}

		private static XElement Project() =>
			new XElement(Ns + "Project",
				new XElement(Ns + "EntityName", "House"),
				new XElement(Ns + "Password", "secret"),
				new XElement(Ns + "PortalPassword", "portal"),
				new XElement(Ns + "Longitude", "8.4"));

		/// <summary>
		/// Exporting without secrets empties the project's passwords in the archive and keeps
		/// the rest; only the personal-data pass also clears the location.
		/// </summary>
		[Fact]
		public void ExportErasesSecretsAndPersonalDataByKind()
		{
			using (var container = BuildCore())
			{
				var factory = container.Resolve<IEraserServiceFactory>();
				var wrap = container.Resolve<Func<Stream, IStream>>();

				var secretsOnly = Archive(ProjectEntry, Project());
				Assert.False(factory.CreateForSecrets().Erase(wrap(secretsOnly)).Failed);
				var project = ReadEntry(secretsOnly, ProjectEntry);
				Assert.Equal(string.Empty, project.Element(Ns + "Password").Value);
				Assert.Equal(string.Empty, project.Element(Ns + "PortalPassword").Value);
				Assert.Equal("House", project.Element(Ns + "EntityName").Value);
				Assert.Equal("8.4", project.Element(Ns + "Longitude").Value);

				var all = Archive(ProjectEntry, Project());
				Assert.False(factory.CreateForPersonalAndSecrets().Erase(wrap(all)).Failed);
				Assert.Equal(string.Empty, ReadEntry(all, ProjectEntry).Element(Ns + "Longitude").Value);
			}
		}

		/// <summary>
		/// Exporting without secrets empties the credentials stored with a device.
		/// </summary>
		[Fact]
		public void ExportWithoutSecretsErasesDeviceCredentials()
		{
			const string deviceEntry = "projects/$0a1b2c3d-0000-1111-2222-333344445555/projectparts/$1a1b2c3d-0000-1111-2222-333344445555/devices/$2a1b2c3d-0000-1111-2222-333344445555.xml";
			using (var container = BuildCore())
			{
				var archive = Archive(deviceEntry, new XElement(Ns + "PhysicalDevice",
					new XElement(Ns + "EntityName", "Central"),
					new XElement(Ns + "DeviceCredentialsContent", "credentials")));
				Assert.False(container.Resolve<IEraserServiceFactory>().CreateForSecrets().Erase(container.Resolve<Func<Stream, IStream>>()(archive)).Failed);
				var device = ReadEntry(archive, deviceEntry);
				Assert.Equal(string.Empty, device.Element(Ns + "DeviceCredentialsContent").Value);
				Assert.Equal("Central", device.Element(Ns + "EntityName").Value);
			}
		}

		/// <summary>
		/// A file is erased into a "(Cleaned)" copy, never in place, and a taken name gets a number.
		/// </summary>
		[Fact]
		public void ExportFileIsErasedIntoANewCopy()
		{
			var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
			Directory.CreateDirectory(folder);
			try
			{
				var file = Path.Combine(folder, "a.zip");
				using (var archive = Archive(ProjectEntry, Project()))
				{
					File.WriteAllBytes(file, archive.ToArray());
				}

				using (var container = BuildCore())
				{
					var eraser = container.Resolve<IEraserServiceFactory>().CreateForSecrets();
					var first = eraser.Erase(file);
					var second = eraser.Erase(file);

					Assert.Equal(Path.Combine(folder, "a (Cleaned).zip"), first.FileName);
					Assert.Equal(Path.Combine(folder, "a (Cleaned) - 2.zip"), second.FileName);
					using (var original = new MemoryStream(File.ReadAllBytes(file)))
					{
						Assert.Equal("secret", ReadEntry(original, ProjectEntry).Element(Ns + "Password").Value);
					}
				}
			}
			finally
			{
				Directory.Delete(folder, true);
			}
		}

		/// <summary>
		/// A stream that is no archive gives a failed result instead of an exception.
		/// </summary>
		[Fact]
		public void ExportOfABrokenArchiveFails()
		{
			using (var container = BuildCore())
			using (var stream = new MemoryStream(new byte[] { 1, 2, 3 }))
			{
				var result = container.Resolve<IEraserServiceFactory>().CreateForSecrets().Erase(container.Resolve<Func<Stream, IStream>>()(stream));

				Assert.True(result.Failed);
			}
		}

		/// <summary>
		/// The change log parser registered for entity changes reads one item with its changed
		/// properties, and declines items of another sub type.
		/// </summary>
		[Fact]
		public void ChangeLogEntityItemIsParsed()
		{
			using (var container = BuildCore())
			{
				var parser = container.Resolve<IEnumerable<Meta<Lazy<IEntityParser>>>>()
					.Single(p => p.Metadata.TryGetValue("Model", out var model) && Equals(model, typeof(EntityChangeLogItemModel)))
					.Value.Value;
				var xml = new XElement(Ns + "ChangeLogElement",
					new XElement(Ns + "SubType", "Entity"),
					new XElement(Ns + "ChangedObjectUri", "projects/$p/devices/$d"),
					new XElement(Ns + "Action", "Update"),
					new XElement(Ns + "ChangedEntityName", "Kitchen light"),
					new XElement(Ns + "ChangedProperties",
						new XElement(Ns + "Property",
							new XElement(Ns + "PropertyName", "EntityName"),
							new XElement(Ns + "OldValue", "Light"),
							new XElement(Ns + "NewValue", "Kitchen light")),
						new XElement(Ns + "Property")));

				Assert.True(parser.CanExecute(xml));
				Assert.False(parser.CanExecute(new XElement(Ns + "ChangeLogElement", new XElement(Ns + "SubType", "Move"))));

				var item = (EntityChangeLogItemModel)parser.Create(new SimpleSyndicationItem { Id = new IdObject("http://localhost/changes", "c1"), Content = xml });
				Assert.Equal("projects/$p/devices/$d", item.ChangedObjectUri);
				Assert.Equal("Update", item.ChangeActionType);
				var property = Assert.Single(item.ChangedProperties);
				Assert.Equal("Light", property.OldValue);
				Assert.Equal("Kitchen light", property.NewValue);
			}
		}

		/// <summary>
		/// An undo entry whose undone change is of a kind no change log parser knows is read without
		/// that change, instead of aborting the change log.
		/// </summary>
		[Fact]
		public void ChangeLogUndoOfUnknownItemIsParsed()
		{
			using (var container = BuildCore())
			using (var scope = container.BeginLifetimeScope(b => b.RegisterType<ConfigurationServiceClient.Parser.ParserRegistration>().As<IParserRegistration>()))
			{
				var xml = new XElement(Ns + "ChangeLogElement",
					new XElement(Ns + "SubType", "Undo"),
					new XElement(Ns + "Undo", new XElement(Ns + "SubType", "Rename")));
				var parser = scope.Resolve<IEnumerable<Meta<Lazy<IEntityParser>>>>()
					.Where(p => p.Metadata.TryGetValue("Model", out var model) && Equals(model, typeof(UndoRedoChangeLogItemModel)))
					.Select(p => p.Value.Value).Single(p => p.CanExecute(xml));

				var item = (UndoRedoChangeLogItemModel)parser.Create(new SimpleSyndicationItem { Id = new IdObject("http://localhost/changes", "c2"), Content = xml });
				Assert.True(item.IsUndo);
				Assert.Null(item.ChangeLog);
			}
		}

		/// <summary>
		/// The project scope reads which systems and applications a project type may hold from
		/// the shipped dependency file.
		/// </summary>
		[Fact]
		public void ProjectScopeListsSystemsPerProjectType()
		{
			using (var container = BuildCore())
			{
				var systems = container.Resolve<ISystemSettingDependencyParser>().Systems.ToList();

				var alarm = Assert.Single(systems, s => s.System == SystemTypeEnum.Alarm);
				Assert.Contains(ProjectType.SelsatiaX1, alarm.ProjectTypesForCreation);
				Assert.Contains(alarm.Applications, a => a.Application == ApplicationType.Alarm);
				Assert.DoesNotContain(systems, s => s.System == SystemTypeEnum.Undefined);
			}
		}

		/// <summary>
		/// A navigation request carries the model id first, then the caller's query pairs.
		/// </summary>
		[Fact]
		public void NavigationRequestCarriesModelAndQuery()
		{
			using (var container = BuildCore())
			{
				var request = container.Resolve<INavigationRequestCreator>().CreateNavigationRequest(
					"DeviceView", "MiddleRegion", new IdObject("http://localhost/devices", "d1"),
					new Dictionary<string, string> { { "tab", "2" } });

				var uri = request.RequestUri.OriginalString;
				Assert.StartsWith("DeviceView?ServiceObjectUri=", uri);
				Assert.EndsWith("&tab=2", uri);
				Assert.Equal("MiddleRegion", request.RegionName);
			}
		}

		/// <summary>The commissioning module's key factory, knowing no key.</summary>
		private sealed class NoKeys : IKeyFactory
		{
			public IKey Create(string filePath) => throw new IndexOutOfRangeException();
			public IKey Create(IIdObject id) => throw new IndexOutOfRangeException();
			public IKey CreateFromEntityId(IIdObject idObject) => throw new IndexOutOfRangeException();
			public IKey CreateFromAssocId(IIdObject idObject) => throw new IndexOutOfRangeException();
		}
	}
}
