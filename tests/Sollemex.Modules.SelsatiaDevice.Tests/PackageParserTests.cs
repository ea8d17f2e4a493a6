using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using Autofac;
using Moq;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Interfaces;
using Selsatia.Sollemex.Modules.SelsatiaDevice.DeviceCatalog.Models;
using Xunit;

namespace Selsatia.Sollemex.Modules.SelsatiaDevice.Tests
{
	/// <summary>
	/// Device packages: packages are read through the parsers and factories SelsatiaDeviceModuleRegistry
	/// registers (its two package groups are run; Core's services the factories take are mocked) and imported into the
	/// catalog; the product information of discovered devices.
	/// </summary>
	public class PackageParserTests : IDisposable
	{
		private const string DeviceDefinition =
			"<deviceDefinition Name='GITEST01' Version='1'><devices><device Name='GITEST01' SystemType='Knx'>" +
			"<channel Name='Input {0}' TypeURN='urn:test:channel:input' Count='2' />" +
			"<channel Name='Broken' TypeURN='urn:test:channel:broken' /></device></devices></deviceDefinition>";

		private const string Definitions =
			"<definitions><values><value><urn>urn:test:value:bool</urn><valueName>Bool</valueName></value></values>" +
			"<dataPoints><dataPoint><urn>urn:test:dp:switch</urn><dataPointName>Switch</dataPointName><valueTypeUrn>urn:test:value:bool</valueTypeUrn></dataPoint></dataPoints>" +
			"<channels><channel><urn>urn:test:channel:base</urn><channelName>Base</channelName>" +
			"<dataPoint><index>1</index><dataPointTypeUrn>urn:test:dp:switch</dataPointTypeUrn><read>M</read></dataPoint></channel>" +
			"<channel><urn>urn:test:channel:input</urn><baseTypeUrn>urn:test:channel:base</baseTypeUrn></channel>" +
			"<channel><urn>urn:test:channel:broken</urn><dataPoint><index>1</index><dataPointTypeUrn>urn:test:dp:unknown</dataPointTypeUrn></dataPoint></channel>" +
			"</channels></definitions>";

		private readonly IContainer container;
		private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public PackageParserTests()
		{
			Directory.CreateDirectory(folder);
			var builder = new ContainerBuilder();
			var registry = new SelsatiaDeviceModuleRegistry();
			foreach (var name in new[] { "RegisterDevicePackageParserStuff", "RegisterDevicePackageClasses" })
			{
				typeof(SelsatiaDeviceModuleRegistry).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(registry, new object[] { builder });
			}

			builder.RegisterInstance(Mock.Of<ITagDictionary<ApplicationType>>());
			builder.RegisterInstance(Mock.Of<IComponentEstimationSettings>());
			builder.RegisterInstance(Mock.Of<IPackageVariableResolver>());
			builder.RegisterInstance(Mock.Of<Core.Contracts.Parameter.IParameterDependenciesFactory>());
			builder.RegisterInstance(Mock.Of<Core.Contracts.Parameter.IParameterDatapointviewFilterFactory>());
			// The catalog's registrations (made beside its view by the registry's Load), its packages folder here a temporary one.
			builder.RegisterType<DeviceCatalogService>().As<IDeviceCatalogService>().SingleInstance();
			builder.RegisterType<DevicePackage.Models.DevicePackageFileRetriever>().As<DevicePackage.Interfaces.IDevicePackageFileRetriever>();
			// The product information service (registered by Load beside the catalog), over package collections that are
			// mocked: theirs watch with WPF's weak event managers, which Mono lacks.
			builder.RegisterType<ProductInfo.DiscoveredDeviceModelProductInformationService>().As<IProductInformationService>();
			var localized = new Mock<Core.Contracts.DevicePackage.ILocalizedDevicePackageCollection> { DefaultValue = DefaultValue.Mock };
			localized.Setup(c => c.GetDevicesByTypeCode(It.IsAny<string>()).GetDeviceByMajorAndMinorVersion(It.IsAny<string>()).GetLatestVersion()).Returns((IPackageDeviceModel)null);
			localized.Setup(c => c.GetDevicesByTypeCode("GITEST01").GetDeviceByMajorAndMinorVersion("1.2.3.4").GetLatestVersion()).Returns(Mock.Of<IPackageDeviceModel>(p => p.Name == "Switch actuator"));
			builder.RegisterInstance(localized.Object);
			builder.RegisterInstance(Mock.Of<Core.Contracts.DevicePackage.IAvailableDevicePackageCollection>(c => c["GITEST01-1.2.3.4-1"] == Mock.Of<IPackageDeviceModel>(p => p.OrderNumber == "1234 56")));
			builder.RegisterInstance(Mock.Of<ConfigurationServiceClient.Contracts.IRepositoryFactory>());
			builder.RegisterInstance<Func<string, IDevicePackagePathProvider>>(name => Mock.Of<IDevicePackagePathProvider>(provider => provider.DevicePackagePath == Directory.CreateDirectory(Path.Combine(folder, name)).FullName));
			container = builder.Build();
		}

		private IPackageFactory Factory => container.Resolve<IPackageFactory>();

		private static Stream Zip(params (string Name, string Content)[] files)
		{
			var stream = new MemoryStream();
			using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
			{
				foreach (var file in files)
				{
					using (var writer = new StreamWriter(archive.CreateEntry(file.Name).Open(), Encoding.UTF8))
					{
						writer.Write(file.Content);
					}
				}
			}

			stream.Position = 0;
			return stream;
		}

		private string File(string name, params (string Name, string Content)[] files)
		{
			var path = Path.Combine(folder, name);
			using (var zip = Zip(files))
			using (var file = System.IO.File.Create(path))
			{
				zip.CopyTo(file);
			}

			return path;
		}

		private static string PlugInDescription(string firmware) =>
			$"<DevicePlugInDescription><DeviceInfo><Manufacturer Value='GI' /><Model Value='TEST01' /><Firmware Version='{firmware}' /></DeviceInfo></DevicePlugInDescription>";

		[Fact]
		public void AnOnlinePackageIsReadThroughTheRegisteredParsersIntoSubDevicesWithTheirDefinedChannels()
		{
			var package = OnlinePackage(DeviceDefinition, Definitions);

			Assert.Equal("GITEST01-1.2.3-1", package.PackageId);
			Assert.Equal("Test actuator", package.Name);
			var subDevice = Assert.Single(package.SubDevices);
			Assert.Equal("GITEST01", subDevice.Name);
			// The input channel inherits its data point from its base; the broken one names an unknown data point and is left out.
			Assert.Equal(new[] { "Input 1", "Input 2" }, subDevice.Channels.Select(channel => channel.Name));
			var dataPoint = Assert.Single(subDevice.Channels.First().DataPoints);
			Assert.Equal("urn:test:dp:switch", dataPoint.TypeUrn);
			Assert.Equal("urn:test:value:bool", dataPoint.Value.Urn);
			Assert.True(dataPoint.Read);
		}

		/// <summary>
		/// A channel listed after a channel repeated by its count takes the next host number, so no two channels of the
		/// sub device share an object id.
		/// </summary>
		[Fact]
		public void AChannelAfterACountedChannelTakesTheNextHostNumberSoNoTwoChannelsShareAnObjectId()
		{
			var package = OnlinePackage(DeviceDefinition.Replace("<channel Name='Broken'", "<channel Name='Base' TypeURN='urn:test:channel:base' /><channel Name='Broken'"), Definitions);

			Assert.Equal(new[] { ("Input 1", 1), ("Input 2", 2), ("Base", 3) }, Assert.Single(package.SubDevices).Channels.Select(channel => (channel.Name, channel.ObjectId)));
		}

		/// <summary>
		/// Definitions holding a channel without URN and a channel that names itself as its base: both are left out, the
		/// package's other channels are still read.
		/// </summary>
		[Fact]
		public void ChannelDefinitionsWithoutUrnOrBasedOnThemselvesAreLeftOutAndTheOtherChannelsRead()
		{
			var package = OnlinePackage(DeviceDefinition.Replace("<channel Name='Broken'", "<channel Name='Loop' TypeURN='urn:test:channel:loop' /><channel Name='Broken'"),
				Definitions.Replace("</channels>", "<channel><channelName>NoUrn</channelName></channel><channel><urn>urn:test:channel:loop</urn><baseTypeUrn>urn:test:channel:loop</baseTypeUrn></channel></channels>"));

			Assert.Equal(new[] { "Input 1", "Input 2" }, Assert.Single(package.SubDevices).Channels.Select(channel => channel.Name));
		}

		/// <summary>
		/// An online package without its device and applications files is read with its sub devices and no tags.
		/// </summary>
		[Fact]
		public void AnOnlinePackageWithoutDeviceAndApplicationsFilesIsReadWithItsSubDevicesAndNoTags()
		{
			var package = OnlinePackage(DeviceDefinition, Definitions, "device.xml", "applications.xml");

			Assert.Equal("GITEST01", Assert.Single(package.SubDevices).Name);
			Assert.Empty(package.Tags);
		}

		private IPackageDeviceModel OnlinePackage(string deviceDefinition, string definitions, params string[] leftOut)
		{
			return Factory.CreateOnlineDevice(
				Zip(new[] { ("versions.xml", "<components><component name='obvobex.devicedefinition' version='1.0' /></components>"),
					("device.xml", "<obvobexDeviceDefinition><name Value='Test actuator' /></obvobexDeviceDefinition>"),
					("applications.xml", "<applications><application type='devicestack' /></applications>"),
					("deviceDefinition.xml", deviceDefinition),
					("definitions.xml", definitions) }.Where(file => !leftOut.Contains(file.Item1)).ToArray()),
				Mock.Of<Core.Contracts.Discovery.IDiscoveredDeviceModel>(d => d.PackageId == "GITEST01-1.2.3-1" && d.FirmwareVersion == new Version(1, 2, 3) && d.HardwareVersion == "1"));
		}

		[Fact]
		public void APackageFileOfAReleasedFirmwareIsRefusedWithoutAValidSignatureWhileASpecialPackageNeedsNone()
		{
			var unsigned = File("unsigned.zip", ("DevicePlugInDescription.xml", PlugInDescription("1.2.3")),
				("OBVOBEX/versions.xml", "<components><component name='obvobex.devicedefinition' version='1.0' /></components>"));

			var refused = Assert.Throws<DeviceCatalogNotValidException>(() => Factory.CreateDevice(unsigned));
			Assert.StartsWith("Signature is missing or invalid.", refused.InnerException.Message);
			Assert.Equal(unsigned, refused.Path);

			var special = Factory.CreateDevice(File("special.zip", ("DevicePlugInDescription.xml", PlugInDescription("0.9.1"))));
			Assert.True(special.IsSpecialDevicePackage);
			Assert.Equal("GITEST01-0.9.1-", special.PackageId);
			Assert.Equal(SystemTypeEnum.KNXIPRouter, special.SystemType);
		}

		[Fact]
		public void APackageFileWithoutPlugInDescriptionIsNotValidAndAMissingCultureGivesNoPackage()
		{
			var empty = File("empty.zip", ("OBVOBEX/versions.xml", "<components />"));

			var error = Assert.Throws<DeviceCatalogNotValidException>(() => Factory.CreateDevice(empty));
			Assert.Equal(empty, error.Path);

			Assert.Null(Factory.CreateDevice(empty, new System.Globalization.CultureInfo("de-DE")));
		}

		[Fact]
		public void APackageFileImportedIntoTheCatalogIsAddedToTheLocalPackagesOnceAndASecondImportIsRefused()
		{
			var catalog = container.Resolve<IDeviceCatalogService>();
			var file = File("special.zip", ("DevicePlugInDescription.xml", PlugInDescription("0.9.1")));

			var package = catalog.LoadDevicePackage(file);

			// The catalog lists the copy in its packages folder.
			var listed = Assert.Single(catalog.Items);
			Assert.Equal(package.PackageId, listed.PackageId);
			Assert.NotEqual(file, listed.FilePath);
			Assert.True(System.IO.File.Exists(listed.FilePath));
			var duplicate = Assert.Throws<DeviceCatalogAlreadyExistsException>(() => catalog.LoadDevicePackage(file));
			Assert.Equal(package.PackageId, duplicate.DeviceCatalogItemModel.PackageId);
			Assert.Single(catalog.Items);
		}

		/// <summary>
		/// Product information: a discovered device is named after its localized package with the definition
		/// package's order number, and a device without package after its model, not its own name.
		/// </summary>
		[Fact]
		public void ADiscoveredDeviceIsNamedByItsLocalizedPackageWithTheDefinitionsOrderNumberAndWithoutPackageByItsModel()
		{
			var service = container.Resolve<IProductInformationService>();

			var known = Discovered("GITEST01", "GITEST01-1.2.3.4-1");
			service.FetchProductInformation(known);
			var foreign = Discovered("GIOTHER1", "GIOTHER1-2.0.0.0-1");
			service.FetchProductInformation(foreign);

			Assert.Equal(("Switch actuator", "1234 56"), (known.ProductInformation.ProductName, known.ProductInformation.ProductNumber));
			Assert.Equal(("en-GB", "GIOTHER1 model", "0000 00"), (foreign.ProductInformation.LanguageCode, foreign.ProductInformation.ProductName, foreign.ProductInformation.ProductNumber));
		}

		private static Core.Contracts.Discovery.IDiscoveredDeviceModel Discovered(string type, string packageId)
		{
			var device = new Mock<Core.Contracts.Discovery.IDiscoveredDeviceModel>();
			device.SetupAllProperties();
			device.SetupGet(d => d.Type).Returns(type);
			device.SetupGet(d => d.PackageId).Returns(packageId);
			device.SetupGet(d => d.EntityName).Returns(type + " device");
			device.SetupGet(d => d.ModelName).Returns(type + " model");
			return device.Object;
		}

		public void Dispose()
		{
			container.Dispose();
			Directory.Delete(folder, true);
		}
	}
}
