using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Autofac;
using Autofac.Features.Metadata;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Parser;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Types;
using Selsatia.Sollemex.Modules.KnxDevices.Contracts.Services;
using Selsatia.Sollemex.Modules.KnxDevices.Models;
using Xunit;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Tests
{
	/// <summary>
	/// The KNX settings (031) through the classes KnxDevicesModuleRegistry registers: the KNX project part is read by its
	/// parser, and the settings service hands out the current project's KNX settings.
	/// </summary>
	public class KnxDevicesTests
	{
		/// <summary>
		/// KnxDevicesModuleRegistry's registrations of the KNX settings, as its Load makes them: Load itself can't run under
		/// Mono, as it fixes the constructors of its view types (UsingConstructor), which need PresentationFramework.
		/// </summary>
		internal static void RegisterKnxSettings(ContainerBuilder builder)
		{
			builder.RegisterType<KnxProjectPartModel>().As<IKnxSystemSettingsModel>().As<ISystemSettingsModel>().As<IServiceObject>();
			builder.RegisterType<KnxSystemSettingsService>().As<IKnxSystemSettingsService>().As<ISystemSettingsService>();
			builder.RegisterType<KnxProjectPartModelParser>().As<IEntityParser>().WithMetadata<ParserMetaData>(m => m.For(s => s.Category, EntityType.ProjectPart))
				.WithMetadata<ParserMetaData>(m => m.For(s => s.Model, typeof(KnxProjectPartModel)));
		}

		[Fact]
		public void KnxSettingsAreReadFromTheKnxProjectPartOnly()
		{
			var builder = new ContainerBuilder();
			RegisterKnxSettings(builder);
			builder.Register<Func<XElement, IXmlInterpreter>>(c => element => new XmlInterpreter(element));
			builder.RegisterInstance(Mock.Of<ITemplateFetcher>());
			var settings = new KnxProjectPartModel(new IdObject("http://localhost/projects/1/projectparts/knx"));
			var projectProvider = new Mock<ICurrentProjectProvider>();
			projectProvider.Setup(p => p.GetSystemSettings<IKnxSystemSettingsModel>()).Returns(settings);
			builder.RegisterInstance(projectProvider.Object);
			var container = builder.Build();

			var parser = container.Resolve<IEnumerable<Meta<IEntityParser>>>().Single(p => (Type)p.Metadata["Model"] == typeof(KnxProjectPartModel)).Value;
			XNamespace ns = "http://service.schema.selsatia.de/configuration";
			XElement Part(string systemType) => new XElement(ns + "ProjectPart", new XElement(ns + "SystemType", systemType), new XElement(ns + "Enabled", "true"),
				new XElement(ns + "GroupAddressStyle", "Free"));
			Assert.False(parser.CanExecute(Part("Alarm")));
			Assert.True(parser.CanExecute(Part("KNX")));

			var part = (IKnxSystemSettingsModel)parser.Create(new SimpleSyndicationItem { Id = settings.Id, Content = Part("KNX") });
			Assert.Equal(GroupAddressStyleEnum.Free, part.GroupAddressStyle);
			Assert.True(part.IsActive);

			var service = container.Resolve<IKnxSystemSettingsService>();
			Assert.Same(settings, service.SystemSettings);
			Assert.Equal(SystemTypeEnum.Knx, service.SystemType);
		}
	}
}
