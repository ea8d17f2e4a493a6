using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Autofac;
using Autofac.Features.Indexed;
using Ionic.Zip;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.KNXDataPoint.Contracts;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.ViewModels;
using Selsatia.Sollemex.Modules.KNXDataPoint.ViewModels;
using Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport;
using Selsatia.Sollemex.Modules.KNXDataPoint.Interfaces.KnxImport;
using Selsatia.Sollemex.Modules.KNXDataPoint.Helper;
using Selsatia.Sollemex.Modules.KNXDataPoint.Channel;
using Selsatia.Sollemex.Modules.KNXDataPoint.Model;
using Selsatia.Sollemex.Modules.KNXDataPoint.Service;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Xunit;
using IRepository = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IRepository;
using IRepositoryFactory = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IRepositoryFactory;

namespace Selsatia.Sollemex.Modules.KNXDataPoint.Tests
{
	/// <summary>
	/// The KNX data point module (045) through the classes KnxDataPointModuleRegistry and KnxDevicesModuleRegistry register.
	/// The ETS project import reads a small .knxproj the test writes: an outer zip holding the project zip, encrypted as
	/// ETS 6 does (WinZip AES with the PBKDF2 form of the password), with 0.xml (the group addresses) and project.xml (the
	/// address style).
	/// </summary>
	public class KnxDataPointTests : IDisposable
	{
		private const string Password = "secret";
		private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".knxproj");
		private readonly Mock<IRepository> repository = new Mock<IRepository>();
		private readonly Mock<IKnxSystemSettingsModel> knxSettings = new Mock<IKnxSystemSettingsModel>();
		private readonly List<IGroupAddressInformationModel> created = new List<IGroupAddressInformationModel>();
		private readonly IContainer container;

		public KnxDataPointTests()
		{
			knxSettings.SetupAllProperties();
			knxSettings.Object.Id = new IdObject("projects/$1/projectparts/$knx");
			repository.Setup(r => r.GetChildCollection<IGroupAddressInformationModel>(It.IsAny<IServiceObject>(), It.IsAny<QualifiedName>()))
				.Returns(new SelsatiaObservableCollection<IGroupAddressInformationModel>());
			repository.Setup(r => r.Create(It.IsAny<IServiceObject>())).Callback<IServiceObject>(m => created.Add((IGroupAddressInformationModel)m));

			var builder = new ContainerBuilder();
			KnxDevicesTests.RegisterKnxSettings(builder);
			RegisterKnxDataPoints(builder);
			builder.RegisterInstance(Mock.Of<IRepositoryFactory>(f => f.CreateRepository() == repository.Object));
			builder.RegisterInstance(Mock.Of<ICurrentProjectProvider>(p => p.GetSystemSettings<IKnxSystemSettingsModel>() == knxSettings.Object));
			builder.RegisterInstance(Mock.Of<IPackageDefinitionProvider>());
			container = builder.Build();
		}

		public void Dispose() => File.Delete(file);

		/// <summary>
		/// KnxDataPointModuleRegistry's registrations that the import, the data point creation and the licence use, as its
		/// Load makes them: Load itself can't run under Mono, as it names the WPF view types (Named&lt;Window&gt; among them),
		/// which need PresentationFramework.
		/// </summary>
		private static void RegisterKnxDataPoints(ContainerBuilder builder)
		{
			builder.RegisterType<GroupAddressInformationProducer>().As<IGroupAddressInformationProducer>();
			builder.RegisterType<KnxGroupAddressInformationDictionary>().As<IGroupAddressInformationDictionary>();
			builder.Register(c => new Dictionary<ushort, IGroupAddressInformationModel>()).As<IDictionary<ushort, IGroupAddressInformationModel>>();
			builder.RegisterType<DataPointProducer>().As<IDataPointProducer>();
			builder.RegisterType<KnxGaChannelProvider>().As<IKnxGaChannelProvider>().As<IChannelProvider>();
			builder.RegisterType<EnterKnxProjPasswordViewModel>().As<IEnterKnxProjPasswordViewModel>().As<IDialogViewModel<MessageDialogCommand>>();
			builder.RegisterType<KnxProjImport>().As<IKnxProjImport>();
			// The readers, their factory and the schema version retriever are internal to the module.
			Type Internal(string name) => typeof(KnxProjImport).Assembly.GetType("Selsatia.Sollemex.Modules.KNXDataPoint.KnxImport." + name);
			builder.RegisterType(Internal("KnxProjReaderFactory")).As<IKnxProjReaderFactory>();
			builder.RegisterType(Internal("KnxProjSchemaVersionRetriever")).As<IKnxProjSchemaVersionRetriever>();
			builder.RegisterType(Internal("KnxProjReader")).As<IKnxProjReader>().Named<IKnxProjReader>("AllSchemaUpTo14");
			builder.RegisterType(Internal("KnxProjReader20")).As<IKnxProjReader>().Named<IKnxProjReader>("AllSchemaFromAndBeyond20");
			builder.RegisterType<KnxDataPointTypeInfo>().As<IKnxDataPointTypeInfo>();
			builder.Register(c => new Dictionary<string, IKnxDataPointTypeInfo>()).As<IDictionary<string, IKnxDataPointTypeInfo>>();
			builder.RegisterType<Knx2GdsTypeService>().As<IKnx2GdsTypeMapper>().SingleInstance();
			builder.RegisterType<DataSizeConverter>().As<IDataSizeConverter>();
			builder.RegisterType<DeviceDatapointsQuantityLicenseService>().As<IDeviceFeatureLicenseService>().Keyed<IDeviceFeatureLicenseService>(DeviceFeatureLicenseContextType.Datapoints);
		}

		private void WriteProject(string password)
		{
			// ETS 6 encrypts the project zip with this derived form of the user's password.
			var derived = Convert.ToBase64String(new Rfc2898DeriveBytes(Encoding.Unicode.GetBytes(password), Encoding.ASCII.GetBytes("21.project.ets.knx.org"), 65536, HashAlgorithmName.SHA256).GetBytes(32));
			var project = new MemoryStream();
			using (var inner = new ZipFile { Password = derived, Encryption = EncryptionAlgorithm.WinZipAes256 })
			{
				inner.AddEntry("0.xml", "<KNX xmlns=\"http://knx.org/xml/project/20\"><Project><Installations><Installation><GroupAddresses><GroupRanges><GroupRange>"
					+ "<GroupAddress Id=\"P-0001-0_GA-1\" Address=\"2305\" Name=\"Kitchen light\" Description=\"Switch\" DatapointType=\"DPST-1-1\" />"
					+ "<GroupAddress Id=\"P-0001-0_GA-2\" Address=\"2306\" Name=\"Kitchen dim\" DatapointType=\"DPST-5-1\" />"
					+ "<GroupAddress Id=\"P-0001-0_GA-3\" Address=\"2307\" Name=\"Secure door\" Security=\"On\" DatapointType=\"DPST-1-1\" />"
					+ "</GroupRange></GroupRanges></GroupAddresses></Installation></Installations></Project></KNX>");
				inner.AddEntry("project.xml", "<KNX xmlns=\"http://knx.org/xml/project/20\"><Project><ProjectInformation Name=\"House\" GroupAddressStyle=\"ThreeLevel\" /></Project></KNX>");
				inner.Save(project);
			}

			using (var outer = new ZipFile())
			{
				outer.AddEntry("P-0001.zip", project.ToArray());
				outer.Save(file);
			}
		}

		[Fact]
		public async Task EncryptedProjectImportsItsGroupAddressesOnceThePasswordDialogGetsTheRightPassword()
		{
			WriteProject(Password);
			var import = container.Resolve<IKnxProjImport>();
			Func<KnxProjImportResult, bool> success = r => r?.PasswordWrong != true;
			Assert.False(success(import.Execute(file)));

			// The group address list opens the password dialog with the same import and success check (the dialog service's
			// signatures name WPF types, so under Mono it is left null).
			Func<string, Task<KnxProjImportResult>> importWith = password => Task.FromResult(import.Execute(file, password));
			var dialog = container.Resolve<IEnterKnxProjPasswordViewModel>(new TypedParameter(typeof(IDialogService), null),
				new TypedParameter(importWith.GetType(), importWith), new TypedParameter(success.GetType(), success));
			var wrong = 0;
			dialog.PasswordWrongEvent += (s, e) => wrong++;
			dialog.EnteredPassword = "wrong";
			dialog.TryPassword();
			await Task.Yield();
			Assert.Equal(1, wrong);
			Assert.Empty(created);
			repository.Verify(r => r.SaveChanges(It.IsAny<string>(), It.IsAny<LocalizationElement[]>()), Times.Never);

			dialog.EnteredPassword = Password;
			dialog.TryPassword();
			await Task.Yield();
			Assert.Equal(1, wrong);
			Assert.False(dialog.KnxProjImportResult.PasswordWrong);
			// Secure addresses are skipped; the others become group address informations of the KNX settings.
			Assert.Equal(new ushort[] { 2305, 2306 }, created.Select(m => m.Value));
			Assert.Equal(new[] { "Kitchen light", "Kitchen dim" }, created.Select(m => m.EntityName));
			Assert.Equal("DPST-1-1", created[0].DataPointTypeId);
			Assert.StartsWith("projects/$1/projectparts/$knx/knxgroupaddressinformations/", created[0].Id.UriString);
			Assert.Equal(Core.Contracts.Projects.GroupAddressStyleEnum.ThreeLevel, knxSettings.Object.GroupAddressStyle);
			repository.Verify(r => r.SaveChanges("ChangeLogKnxGroupAddressImportMessage", It.IsAny<LocalizationElement[]>()), Times.Once);
		}

		[Fact]
		public void DataPointsCreatedFromGroupAddressesAppearInTheDevicesKnxDataPointList()
		{
			var device = Mock.Of<IPhysicalDeviceModel>();
			var subDevice = Mock.Of<ISubDeviceModel>();
			var channel = Mock.Of<IChannelModel>(c => c.TypeUrn == "de.selsatia.schema.channels.KnxGaChannel" && c.Enabled && c.Id == new IdObject("projects/$1/devices/$d/subdevices/$s/channels/$c"));
			var knxDataPoints = new Points<IKnxDataPointModel>();
			repository.Setup(r => r.GetChildCollection<ISubDeviceModel>(device, QualifiedName.SubDevices)).Returns(new SelsatiaObservableCollection<ISubDeviceModel>(new[] { subDevice }));
			repository.Setup(r => r.GetChildCollection<IChannelModel>(subDevice, QualifiedName.Channels)).Returns(new SelsatiaObservableCollection<IChannelModel>(new[] { channel }));
			repository.Setup(r => r.GetChildCollection<IDataPointModel>(channel, QualifiedName.KnxDataPoints)).Returns(() => new SelsatiaObservableCollection<IDataPointModel>(knxDataPoints));
			repository.Setup(r => r.GetChildCollection<IKnxDataPointModel>(channel, QualifiedName.KnxDataPoints)).Returns(knxDataPoints);
			var modelCreator = new Mock<IModelCreator>();
			modelCreator.Setup(m => m.Create(repository.Object, channel.Id, QualifiedName.KnxDataPoints, It.IsAny<Action<IKnxDataPointModel>[]>()))
				.Returns((IRepository r, IIdObject parent, QualifiedName name, Action<IKnxDataPointModel>[] set) =>
				{
					var dataPoint = new KnxDataPointModel(IdObject.CreateNewId(parent.UriString, name));
					set.ToList().ForEach(s => s(dataPoint));
					knxDataPoints.Add(dataPoint);
					return dataPoint;
				});
			var names = new Mock<IPropertyValidator>();
			names.Setup(v => v.CreateValidValue(It.IsAny<HashSet<string>>(), It.IsAny<string>())).Returns((HashSet<string> existing, string name) => existing.Contains(name) ? name + " 1" : name);
			names.Setup(v => v.CreateLogicalName(It.IsAny<HashSet<string>>(), It.IsAny<string[]>())).Returns((HashSet<string> existing, string[] name) => name[0]);
			var switching = Mock.Of<IKnxDataPointTypeInfo>(t => t.DataTypeKnx == "1.001" && t.Name == "switch" && t.SizeInBit == 1);
			var scope = container.BeginLifetimeScope(b =>
			{
				b.RegisterInstance(modelCreator.Object);
				b.RegisterInstance(names.Object);
				b.RegisterInstance(Mock.Of<IModelDuplicator>());
				b.RegisterInstance(Mock.Of<IKnx2GdsTypeMapper>(m => m.GetDatapointTypeById("DPST-1-1") == switching));
				b.RegisterInstance(Mock.Of<IDevicesCollectionProvider>());
				b.RegisterInstance(Mock.Of<IRepositoryFactory>(f => f.CreateRepository() == repository.Object && f.CreateRepository(It.IsAny<IRepository>()) == repository.Object));
			});
			GroupAddressInformationModel Address(ushort value, string name, string type) => new GroupAddressInformationModel(new IdObject("projects/$1/projectparts/$knx/knxgroupaddressinformations/$" + value), name, value, "1 Bit", type, "");

			var created = scope.Resolve<IDataPointProducer>().Create(new IAddressInformation[] { Address(2305, "Light", "DPST-1-1"), Address(2306, "Light", "DPST-1-1"), Address(2307, "Untyped", "DPST-99-9") }, device).ToList();

			// The untyped address gets a data point without addresses; the typed ones are named after their address, uniquely.
			var shown = scope.Resolve<IKnxGaChannelProvider>().GetDataPointCollection<IKnxDataPointModel>(device).ToList();
			Assert.Equal(3, shown.Count);
			Assert.Equal(new[] { "Light", "Light 1" }, created.Select(d => d.EntityName));
			Assert.Equal(new ushort[] { 2305, 2306 }, created.Select(d => d.ReadGroupAddress));
			Assert.Equal(new ushort[] { 2305, 2306 }, created.Select(d => d.WriteGroupAddress));
			Assert.Equal("1.001 switch", created[0].DataTypeKnxString);
			repository.Verify(r => r.SaveChanges("ChangeLogCreateDataPointCollection", It.IsAny<LocalizationElement[]>()), Times.Once);
		}

		/// <summary>
		/// The data point quantity licence of a device. Its constructor watches the data point collections with WPF's weak
		/// event manager, which Mono's WindowsBase leaves unimplemented: the instance is made without it and given what the
		/// constructor reads from the device package (free tier 100, maximum 500, packages M +200 and L +300).
		/// </summary>
		[Fact]
		public void DataPointLimitIsTheFreeTierUntilAnExtensionPackageIsLicensed()
		{
			// The licence factory finds the service under the data point context.
			Assert.True(container.Resolve<IIndex<DeviceFeatureLicenseContextType, Func<IPhysicalDeviceModel, IDeviceFeatureLicenseService>>>().TryGetValue(DeviceFeatureLicenseContextType.Datapoints, out _));

			var licenses = new Mock<ILicenseModelService>();
			var knxDataPoints = new Points<IKnxDataPointModel>();
			var service = (DeviceDatapointsQuantityLicenseService)FormatterServices.GetUninitializedObject(typeof(DeviceDatapointsQuantityLicenseService));
			typeof(NotifyBindableBase).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(service, null);
			void Field(string name, object value) => typeof(DeviceDatapointsQuantityLicenseService).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, value);
			Field("<SupportsFeature>k__BackingField", true);
			Field("licenseModelService", licenses.Object);
			Field("knxDatapoints", knxDataPoints);
			Field("varDatapoints", new SelsatiaObservableCollection<IInternalDataPointModel>());
			Field("licensedDatapoints", new Dictionary<string, int> { { "no_license", 100 }, { "x1_package_m", 200 }, { "x1_package_l", 300 }, { "maxed_out", 500 } });
			DeviceFeatureQuantityStatus StatusWith(int count, string license = null)
			{
				knxDataPoints.Clear();
				Enumerable.Range(0, count).ToList().ForEach(_ => knxDataPoints.Add(null));
				licenses.Setup(l => l.IsLicenseExisting(It.IsAny<IPhysicalDeviceModel>(), "device_feature_extension", It.IsAny<string>(), "selsatia"))
					.Returns((IPhysicalDeviceModel d, string domain, string feature, string vendor) => feature == license || license == "both");
				typeof(DeviceDatapointsQuantityLicenseService).GetMethod("UpdateValues", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
				return service.CountStatus;
			}

			Assert.Equal(DeviceFeatureQuantityStatus.Ok, StatusWith(79));
			Assert.Equal(100, service.CurrentMax);
			Assert.Equal(DeviceFeatureQuantityStatus.AlmostReached, StatusWith(80));
			Assert.Equal(DeviceFeatureQuantityStatus.Reached, StatusWith(100));
			Assert.Equal(DeviceFeatureQuantityStatus.Exceeded, StatusWith(101));
			Assert.Equal(DeviceFeatureQuantityStatus.Ok, StatusWith(101, "x1_package_m"));
			Assert.Equal(300, service.CurrentMax);
			StatusWith(0, "x1_package_l");
			Assert.Equal(400, service.CurrentMax);
			Assert.Equal(DeviceFeatureQuantityStatus.MaxReached, StatusWith(500, "both"));
			Assert.Equal(500, service.CurrentMax);
		}

		[Fact]
		public void BrokenArchiveFailsTheImportWithoutChanges()
		{
			File.WriteAllBytes(file, Encoding.ASCII.GetBytes("PK not really a zip"));
			var import = container.Resolve<IKnxProjImport>();

			Assert.ThrowsAny<Exception>(() => import.Execute(file, Password));
			Assert.Empty(created);
			repository.Verify(r => r.SaveChanges(It.IsAny<string>(), It.IsAny<LocalizationElement[]>()), Times.Never);
		}
	}

	/// <summary>
	/// A model collection that can change under Mono (SelsatiaObservableCollection refreshes WPF collection views on changes).
	/// </summary>
	internal class Points<T> : System.Collections.ObjectModel.ObservableCollection<T>, IObservableCollection<T>
	{
	}
}
