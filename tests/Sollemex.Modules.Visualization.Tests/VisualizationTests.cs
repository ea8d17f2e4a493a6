using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Autofac.Features.Indexed;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts.AssociationsModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Buildings;
using Selsatia.Sollemex.Core.Contracts.Channel;
using Selsatia.Sollemex.Core.Contracts.DataPoints;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.DevicePackage;
using Selsatia.Sollemex.Core.Contracts.Licensing;
using Selsatia.Sollemex.Core.Contracts.Package;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Merge;
using Selsatia.Sollemex.Core.Contracts.User.Model;
using Selsatia.Sollemex.Core.Contracts.Validation;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Models;
using Selsatia.Sollemex.Modules.Visualization.Contracts.Service;
using Selsatia.Sollemex.Modules.Visualization.Models;
using Selsatia.Sollemex.Modules.Visualization.Models.Functions;
using Selsatia.Sollemex.Modules.Visualization.Service;
using Selsatia.Sollemex.Universal.Collections;
using Selsatia.Sollemex.Universal.Converter;
using Selsatia.Sollemex.Universal.Mvvm;
using Selsatia.Sollemex.Universal.Types;
using Xunit;

namespace Selsatia.Sollemex.Modules.Visualization.Tests
{
	/// <summary>
	/// The visualization jobs through the classes VisualizationModuleRegistry registers, with Core's services
	/// mocked. Load and its project-scope and tile groups also register WPF views, whose types need PresentationFramework,
	/// which Mono lacks: those registrations of the classes a test runs are replayed as the registry makes them, the
	/// other groups (module, parsers, duplication, mergers) are run as they are.
	/// </summary>
	public class VisualizationTests
	{
		private const string ProjectUri = "projects/$p1";
		private readonly Mock<IRepository> repository = new Mock<IRepository>();
		private readonly ContainerBuilder builder = new ContainerBuilder();
		private readonly IProjectModel project = Mock.Of<IProjectModel>(p => p.Id == new IdObject(ProjectUri));

		public VisualizationTests()
		{
			var registry = new VisualizationModuleRegistry();
			foreach (var group in new[] { "RegisterModule", "RegisterParser", "RegisterDuplicationOperations", "RegisterMergers" })
			{
				typeof(VisualizationModuleRegistry).GetMethod(group, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(registry, new object[] { builder });
			}

			// Load's own registrations of the services the tests run.
			builder.RegisterType<FunctionModelFactory>().As<IFunctionModelFactory>();
			builder.RegisterType<FunctionService>().As<IFunctionService>().As<IFreeChannelService>().SingleInstance();
			builder.RegisterType<EntityAutoWireChannelService>().As<IEntityAutoWireChannelService>().SingleInstance();
			builder.RegisterType<TradeService>().As<ITradeService>().SingleInstance();
			builder.RegisterType<DeviceFunctionsQuantityLicenseService>().As<IDeviceFeatureLicenseService>().Keyed<IDeviceFeatureLicenseService>(DeviceFeatureLicenseContextType.Functions);

			var repositoryFactory = new Mock<IRepositoryFactory>();
			repositoryFactory.Setup(f => f.CreateRepository()).Returns(repository.Object);
			repositoryFactory.Setup(f => f.CreateRepository(It.IsAny<IRepository>())).Returns(repository.Object);
			builder.RegisterInstance(repositoryFactory.Object);
			builder.RegisterInstance(Mock.Of<ICurrentProjectProvider>(p => p.GetCurrentOpenedProject() == project && p.GetCurrentProjectId() == project.Id));
			builder.RegisterSource(new MockSource());
		}

		/// <summary>
		/// The id of the entity at the path below the project, "collection/id/collection/id...", in the service's uri form.
		/// </summary>
		private static IdObject Id(string path) => new IdObject(ProjectUri + string.Concat(path.Split('/').Select((segment, i) => i % 2 == 0 ? "/" + segment : "/$" + segment)));

		private static IObservableCollection<T> Collection<T>(params T[] items) => new SelsatiaObservableCollection<T>(items);

		private static T Entity<T>(string path, Action<Mock<T>> setup = null) where T : class, IServiceObject => Entity(Id(path), setup);

		private static T Entity<T>(IIdObject id, Action<Mock<T>> setup = null) where T : class, IServiceObject
		{
			var mock = new Mock<T>();
			setup?.Invoke(mock);
			mock.SetupProperty(e => e.Id, id);
			return mock.Object;
		}

		private IContainer Build(params Mock[] mocks)
		{
			foreach (var mock in mocks)
			{
				builder.RegisterInstance(mock.Object).As(mock.GetType().GetGenericArguments()[0]);
			}

			return builder.Build();
		}

		private T Resolve<T>(params Mock[] mocks) => Build(mocks).Resolve<T>();

		[Fact]
		public void FunctionFromTheLibraryGetsItsTradeTimerDeviceUsersDataPointViewsAndAutoWiredChannel()
		{
			var packageFunction = Mock.Of<IPackageFunctionModel>(f => f.LogicalNameTemplate == "F_{0}" && f.TypeUrn == "urn:function" && f.SupportsTimer && f.Trade == "Lighting"
				&& f.Parameter == new IPackageParameterModelBase[0]);
			var channel = Mock.Of<IPackageFunctionChannelModel>(c => c.ParentFunctionModel == packageFunction && c.FullName == "Light" && c.LogicalNameTemplate == "Light{0}"
				&& c.TypeUrn == "urn:light" && c.AssignmentType == DataAssignmentType.AutoWired && c.Parameter == new IPackageParameterModelBase[0]
				&& c.DataPoints == new[] { Mock.Of<IPackageDataPointModel>(d => d.Index == 1 && d.Name == "Switch"), Mock.Of<IPackageDataPointModel>(d => d.Index == 1 && d.Name == "Again") });
			var device = Entity<IPhysicalDeviceModel>("devices/d1");
			var subDevice = Entity<ISubDeviceModel>("devices/d1/subdevices/s1");
			var timer = Entity<IChannelModel>("channels/timer", c => c.SetupAllProperties().SetupGet(m => m.TypeUrn).Returns("de.selsatia.schema.channels.FunctionTimer"));
			var usedLight = Entity<IChannelModel>("channels/light1", c => c.SetupAllProperties().SetupGet(m => m.TypeUrn).Returns("urn:light"));
			var freeLight = Entity<IChannelModel>("channels/light2", c => c.SetupAllProperties().SetupGet(m => m.TypeUrn).Returns("urn:light"));
			usedLight.Enabled = true;
			repository.Setup(r => r.GetById<IPhysicalDeviceModel>(device.Id)).Returns(device);
			repository.Setup(r => r.GetChildCollection<ISubDeviceModel>(device, QualifiedName.SubDevices)).Returns(Collection(subDevice));
			repository.Setup(r => r.GetChildCollection<IChannelModel>(subDevice, QualifiedName.Channels)).Returns(() => Collection(timer, usedLight, freeLight));
			repository.Setup(r => r.GetChildCollection<IDataPointModel>(It.IsAny<IChannelModel>(), QualifiedName.DeviceDataPoints)).Returns(Collection<IDataPointModel>());
			var trade = Entity<ITradeModel>("trades/lighting");
			var trades = new Mock<ITradeService>();
			trades.Setup(t => t.GetTradeType("Lighting")).Returns(TypedElementSubTypeEnum.Trade_Lighting);
			trades.Setup(t => t.GetTradeModel(repository.Object, project, TypedElementSubTypeEnum.Trade_Lighting)).Returns(trade);
			var names = new Mock<IPropertyValidator>();
			names.Setup(v => v.CreateValidValue(It.IsAny<HashSet<string>>(), It.IsAny<string>())).Returns<HashSet<string>, string>((used, name) => name);
			names.Setup(v => v.CreateLogicalName(It.IsAny<HashSet<string>>(), It.IsAny<string[]>())).Returns<HashSet<string>, string[]>((used, name) => string.Concat(name));
			var users = new[] { Entity<IUserModel>("users/u1"), Entity<IUserModel>("users/u2") };
			repository.Setup(r => r.GetAssociatedEntities<IUserModel>(It.IsAny<IFunctionModel>(), QualifiedName.UserChannelViewAssociation)).Returns(Collection<IUserModel>());

			var function = Resolve<IFunctionService>(trades, names).CreateFunctionWithMainDependencies(channel, device.Id, repository.Object, project, new IFunctionModel[0], users);

			Assert.IsType<FunctionModel>(function);
			Assert.Equal("F_Light1", function.LogicalName);
			Assert.Equal("Light", function.EntityName);
			repository.Verify(r => r.Create(function));
			repository.Verify(r => r.CreateAssociation(function, trade, QualifiedName.TradesAndChannelViewsAssociation));
			repository.Verify(r => r.CreateAssociation(function, device, QualifiedName.ChannelViewsToPhysicalDevices));
			repository.Verify(r => r.CreateAssociation(function, timer, QualifiedName.ChannelViewsToFunctionTimerChannels));
			Assert.All(users, user => repository.Verify(r => r.CreateAssociation(function, user, QualifiedName.UserChannelViewAssociation)));
			// One view per data point index; the auto-wired function takes the free channel of its type, named after it.
			repository.Verify(r => r.Create(It.Is<IDatapointviewModel>(v => v.EntityName == "Switch")));
			repository.Verify(r => r.Create(It.IsAny<IDatapointviewModel>()), Times.Once);
			repository.Verify(r => r.CreateAssociation(function, freeLight, QualifiedName.ChannelViewsToChannels));
			Assert.True(timer.Enabled && freeLight.Enabled);
			Assert.Equal("Light", freeLight.EntityName);
		}

		[Fact]
		public void TakingAUsersAccessToAFunctionAlsoTakesItFromTheUsersProfile()
		{
			var function = Entity<IFunctionModel>("channelviews/f1");
			var user = Entity<IUserModel>("users/u1");
			var right = Entity<Core.Contracts.Rights.IRightModel>("rights/r1");
			var profile = Entity<IProfileModel>("profiles/p1");
			repository.Setup(r => r.GetAssociatedEntities<IUserModel>(function, QualifiedName.UserChannelViewAssociation)).Returns(Collection(user));
			repository.Setup(r => r.GetAssociatedEntities<Core.Contracts.Rights.IRightModel>(user, QualifiedName.Rights)).Returns(Collection(right));
			repository.Setup(r => r.GetAssociatedEntities<IProfileModel>(right, QualifiedName.Profiles)).Returns(Collection(profile));
			repository.Setup(r => r.GetAssociatedEntities<IFunctionModel>(profile, QualifiedName.ProfilesAndChannelViewsAssociation)).Returns(Collection(function));

			Resolve<IFunctionService>().DeleteAssociationToUser(function, user, repository.Object);

			repository.Verify(r => r.DeleteAssociation(function, user, QualifiedName.UserChannelViewAssociation));
			repository.Verify(r => r.DeleteAssociation(profile, function, QualifiedName.ProfilesAndChannelViewsAssociation));
		}

		[Fact]
		public void FunctionChangesToAnotherTradeOfTheTradeCollection()
		{
			var function = Entity<IFunctionModel>("channelviews/f1", f => f.SetupGet(m => m.EntityName).Returns("Ceiling"));
			var collection = Entity<ITradeModel>("trades/collection", t => { t.SetupGet(m => m.Type).Returns(TypedElementTypeEnum.Trade); t.SetupGet(m => m.SubType).Returns(TypedElementSubTypeEnum.TradeCollection); });
			var lighting = Entity<ITradeModel>("trades/lighting");
			var shading = Entity<ITradeModel>("trades/shading");
			repository.Setup(r => r.GetChildCollection<ITradeModel>(project, QualifiedName.Trades)).Returns(Collection(Entity<ITradeModel>("trades/other"), collection));
			repository.Setup(r => r.GetChildCollection<ITradeModel>(collection, QualifiedName.Trades)).Returns(Collection(lighting, shading));
			repository.Setup(r => r.GetAssociatedEntities<ITradeModel>(function, QualifiedName.TradesAndChannelViewsAssociation)).Returns(Collection(lighting));
			var service = Resolve<ITradeService>();

			Assert.Equal(new[] { lighting, shading }, service.GetAllTrades());
			service.ChangeTradeTo(function, shading);

			repository.Verify(r => r.DeleteAssociation(function, lighting, QualifiedName.TradesAndChannelViewsAssociation));
			repository.Verify(r => r.CreateAssociation(function, shading, QualifiedName.TradesAndChannelViewsAssociation));
			repository.Verify(r => r.SaveChanges("ChangeLogChangedTrade", It.Is<LocalizationElement[]>(e => e.Single().ToString().Contains("Ceiling"))));
		}

		/// <summary>
		/// The device's function quantity licence: without an extension package licence only the package's free tier
		/// counts, a licensed package M adds its functions, and the package's absolute maximum stops new functions. The
		/// constructor observes the device's functions and licences with WPF's weak event manager, which Mono's WindowsBase
		/// leaves unimplemented: the instance is made without it and given what the constructor reads from the device
		/// package (free tier 20, package M +5, maximum 25) and the device's 20 functions.
		/// </summary>
		[Fact]
		public void FunctionQuantityOfAVisuDeviceIsTheFreeTierUntilAnExtensionPackageIsLicensed()
		{
			var device = Entity<IPhysicalDeviceModel>("devices/d1");
			var licenses = new Mock<ILicenseModelService>();
			var service = (DeviceFunctionsQuantityLicenseService)FormatterServices.GetUninitializedObject(typeof(DeviceFunctionsQuantityLicenseService));
			typeof(NotifyBindableBase).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null).Invoke(service, null);
			void Field(string name, object value) => typeof(DeviceFunctionsQuantityLicenseService).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(service, value);
			Field("<SupportsFeature>k__BackingField", true);
			Field("physicalDeviceModel", device);
			Field("licenseModelService", licenses.Object);
			Field("deviceFunctions", Collection(Enumerable.Range(1, 20).Select(i => Entity<IFunctionModel>("channelviews/f" + i)).ToArray()));
			Field("licensedFunctions", new Dictionary<string, int> { ["no_license"] = 20, ["x1_package_m"] = 5, ["x1_package_l"] = 5, ["maxed_out"] = 25 });
			(int, DeviceFeatureQuantityStatus) Update()
			{
				typeof(DeviceFunctionsQuantityLicenseService).GetMethod("UpdateValues", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(service, null);
				return (service.CurrentMax, service.CountStatus);
			}

			Assert.Equal((20, DeviceFeatureQuantityStatus.Reached), Update());
			licenses.Setup(l => l.IsLicenseExisting(device, "device_feature_extension", "x1_package_m", "selsatia")).Returns(true);
			Assert.Equal((25, DeviceFeatureQuantityStatus.AlmostReached), Update());

			// The function service asks the licence keyed Functions of the device for the absolute maximum.
			builder.Register<Func<IPhysicalDeviceModel, IDeviceFeatureLicenseService>>(c => d => d == device ? service : null).Keyed<Func<IPhysicalDeviceModel, IDeviceFeatureLicenseService>>(DeviceFeatureLicenseContextType.Functions);
			var functionService = Resolve<IFunctionService>();
			Assert.True(functionService.CanAddFunctions(device, 5));
			Assert.False(functionService.CanAddFunctions(device, 6));
		}

		/// <summary>
		/// A new project gets the visualization's entities as the core hands them its built-in users and roles: the
		/// settings entry the settings item control reads under its key, starting inactive, full-access rights and
		/// profiles for the built-in users, and the trade collection with every trade.
		/// </summary>
		[Fact]
		public void NewProjectGetsTheVisualizationSettingsProfilesRightsAndTrades()
		{
			var created = new List<IServiceObject>();
			repository.Setup(r => r.Create(It.IsAny<IServiceObject>())).Callback<IServiceObject>(created.Add);
			void Model<TModel, TRegistered>() where TModel : class, TRegistered, IServiceObject where TRegistered : class =>
				builder.Register<TRegistered>((c, p) => Entity<TModel>(p.TypedAs<IIdObject>(), m => m.SetupAllProperties())).As<TRegistered>().As<IServiceObject>();
			Model<IVisualizationApplicationSettingsModel, IApplicationSettingsModel>();
			Model<Core.Contracts.Rights.IRightModel, Core.Contracts.Rights.IRightModel>();
			Model<IProfileModel, IProfileModel>();
			Model<ITradeModel, ITradeModel>();
			builder.RegisterType<Core.Project.ModelCreator>().As<IModelCreator>();
			builder.RegisterType<Converter.TradeToSmartIndexConverter>().As<ITradeToSmartIndexConverter>();
			builder.RegisterType<Core.Contracts.ProjectSettings.ApplicationSettingsRepository<IVisualizationApplicationSettingsModel>>()
				.WithParameter(new NamedParameter("settingsId", "VisualizationSettings")).As<Core.Contracts.ProjectSettings.IApplicationSettingsRepository<IVisualizationApplicationSettingsModel>>();
			var rights = new Mock<Core.Contracts.Rights.IRightsService>();
			rights.Setup(r => r.CreateRightName(It.IsAny<string>())).Returns<string>(name => name + "Right");
			var container = Build(rights);
			var createdByCore = new Dictionary<object, IEntityModel>();
			foreach (var key in new object[] { UserRole.Administrator, UserRole.Installer, UserRole.User, Core.Contracts.User.Service.BuiltInUserTypes.Admin, Core.Contracts.User.Service.BuiltInUserTypes.Installer, Core.Contracts.User.Service.BuiltInUserTypes.Everyone, Core.Contracts.User.Service.BuiltInUserTypes.System })
			{
				createdByCore[key] = Mock.Of<IEntityModel>(e => e.EntityName == key.ToString() && e.Id == Id("users/" + key));
			}

			container.Resolve<IModuleRequiredEntities>().EnsureRequiredEntitiesExist(repository.Object, project.Id, createdByCore);

			var settings = created.OfType<IVisualizationApplicationSettingsModel>().Single();
			Assert.False(settings.IsActive);
			repository.Setup(r => r.GetChildCollection<IApplicationSettingsModel>(project, QualifiedName.ProjectSettings)).Returns(Collection<IApplicationSettingsModel>(settings));
			Assert.Same(settings, container.Resolve<Core.Contracts.ProjectSettings.IApplicationSettingsRepository<IVisualizationApplicationSettingsModel>>().Get());
			var profiles = created.OfType<IProfileModel>().Where(p => p.SubType == TypedElementSubTypeEnum.UserProfile).ToArray();
			Assert.Equal(new[] { "Admin", "Installer", "Everyone" }, profiles.Select(p => p.EntityName));
			foreach (var profile in profiles)
			{
				var right = created.OfType<Core.Contracts.Rights.IRightModel>().Single(r => r.EntityName == profile.EntityName + "Right");
				Assert.True(right.Read && right.Write && right.Configure);
				repository.Verify(r => r.CreateAssociation(profile, right, QualifiedName.Rights, (Universal.Interfaces.ISmartIndex)null, null));
			}

			var trades = created.OfType<ITradeModel>().ToArray();
			Assert.Equal(TypedElementSubTypeEnum.TradeCollection, trades.First().SubType);
			Assert.Equal(container.Resolve<ITradeToSmartIndexConverter>().Trades, trades.Skip(1).Select(t => t.SubType).ToArray());
		}

		private static IAssociationLink Link(string uaid, params (IIdObject Id, EntityType Category, string SortIndex)[] ends)
		{
			var members = ends.Select(end => Mock.Of<IBidirectionalAssociationMember>(m => m.IdObject == end.Id && m.Category == end.Category && m.SortIndex == end.SortIndex)).ToList();
			return Mock.Of<IAssociationLink>(l => l.Uaid == uaid && l.Deletable && l.AssociationMembers == members && l.Id == Id("associations/" + Guid.NewGuid()));
		}

		private static Mock<IUserDataRepository> UserData(IEnumerable<IAssociationLink> links, params IServiceObject[] entities)
		{
			var userData = new Mock<IUserDataRepository>();
			userData.Setup(u => u.GetAssociations()).ReturnsAsync(links);
			userData.Setup(u => u.GetEntities<IFunctionModel>()).ReturnsAsync(entities.OfType<IFunctionModel>());
			userData.Setup(u => u.GetEntities<ILocationModel>()).ReturnsAsync(entities.OfType<ILocationModel>());
			userData.Setup(u => u.GetEntities<IDatapointviewModel>()).ReturnsAsync(entities.OfType<IDatapointviewModel>());
			userData.Setup(u => u.GetEntities<ITradeModel>()).ReturnsAsync(new ITradeModel[0]);
			return userData;
		}

		/// <summary>
		/// The merge of a visualization master's project: a Sonos function that only the master holds is copied under a
		/// new id with its data point views and links (the function the channel held before is removed), locations and
		/// their functions take the master's order, and the users' access follows the master.
		/// </summary>
		[Fact]
		public async Task MasterProjectMergeCopiesNewAudioFunctionsAndTakesOverOrderAndUserAccess()
		{
			var converter = new QualifiedNameConverter();
			var sonos = Entity<IFunctionModel>("channelviews/sonos", f => f.SetupGet(m => m.ChannelTypeUrn).Returns("de.selsatia.schema.channels.Sonos.Audio"));
			var light = Entity<IFunctionModel>("channelviews/light", f => f.SetupGet(m => m.ChannelTypeUrn).Returns("urn:light"));
			var view = Entity<IDatapointviewModel>("channelviews/sonos/datapointviews/v1");
			var channel = Entity<IChannelModel>("channels/c1");
			var oldFunction = Entity<IFunctionModel>("channelviews/old");
			var location = Entity<ILocationModel>("locations/l1", l => l.SetupProperty(m => m.SmartIndex, "5"));
			var user = Entity<IUserModel>("users/u1");
			var removedUser = Entity<IUserModel>("users/u2");
			var localFunction = Entity<IFunctionModel>("channelviews/local");
			var localLocation = Entity<ILocationModel>("locations/l1", l => l.SetupProperty(m => m.SmartIndex, "1"));
			var locationLink = new Mock<IFunctionModel>();
			locationLink.SetupProperty(f => f.Id, localFunction.Id);
			locationLink.As<IAssociationModel>().SetupProperty(a => a.AssociationId, Id("associations/l2cv"));
			var links = new[]
			{
				Link(converter.ConvertToString(QualifiedName.ChannelViewsToChannels), (sonos.Id, EntityType.Function, "1"), (channel.Id, EntityType.Channel, "2")),
				Link(converter.ConvertToString(QualifiedName.LocationsAndChannelViewsAssociation), (location.Id, EntityType.TypedElement, "1"), (localFunction.Id, EntityType.Function, "7")),
				Link(converter.ConvertToString(QualifiedName.UserChannelViewAssociation), (localFunction.Id, EntityType.Function, null), (user.Id, EntityType.User, null)),
			};
			repository.Setup(r => r.GetCachedModelById<IFunctionModel>(light.Id.Id)).Returns(light);
			repository.Setup(r => r.GetCachedModelById<IChannelModel>(channel.Id.Id)).Returns(channel);
			repository.Setup(r => r.GetAssociatedEntities<IFunctionModel>(channel, QualifiedName.Functions)).Returns(Collection(oldFunction));
			repository.Setup(r => r.GetCachedModelById<ILocationModel>(location.Id.Id)).Returns(localLocation);
			repository.Setup(r => r.GetAssociatedEntities<IFunctionModel>(localLocation, QualifiedName.LocationsAndChannelViewsAssociation)).Returns(Collection(locationLink.Object));
			repository.Setup(r => r.GetCachedModelById<IUserModel>(user.Id.Id)).Returns(user);
			var duplicator = new Mock<IModelDuplicator>();
			duplicator.Setup(d => d.Execute<IFunctionModel>(sonos, It.IsAny<IIdObject>())).Returns<IServiceObject, IIdObject>((f, id) => Entity<IFunctionModel>(id));
			duplicator.Setup(d => d.Execute<IDatapointviewModel>(view, It.IsAny<IIdObject>())).Returns<IServiceObject, IIdObject>((v, id) => Entity<IDatapointviewModel>(id));
			var functions = new Mock<IFunctionService>();
			functions.Setup(f => f.GetFunctions()).Returns(Collection(localFunction));
			functions.Setup(f => f.GetAssociatedUsers(localFunction)).Returns(Collection(removedUser));
			var userService = new Mock<Core.Contracts.User.Service.IUserService>();
			var mergers = Resolve<IEnumerable<IProjectUserDataMerger>>(duplicator, functions, userService).ToArray();

			foreach (var merger in mergers.OfType<IVisualizationMasterProjectUserDataMerger>())
			{
				await merger.Execute(repository.Object, UserData(links, sonos, light, view, location, localFunction).Object, Mock.Of<IPhysicalDeviceModel>());
			}

			Assert.Equal(4, mergers.Length);
			var copy = (IFunctionModel)repository.Invocations.Single(i => i.Method.Name == "Create" && i.Arguments[0] is IFunctionModel).Arguments[0];
			Assert.NotEqual(sonos.Id.Id, copy.Id.Id);
			repository.Verify(r => r.Create(It.Is<IDatapointviewModel>(v => v.Id.UriString.Contains(copy.Id.Id) && !v.Id.UriString.Contains("/v1"))));
			repository.Verify(r => r.CreateAssociation(It.Is<IAssociationLink>(l => l.AssociationMembers[0].IdObject.Id == copy.Id.Id && l.AssociationMembers[1].IdObject.Id == channel.Id.Id)));
			repository.Verify(r => r.Delete(oldFunction));
			Assert.Equal("5", localLocation.SmartIndex);
			repository.Verify(r => r.UpdateAssociationLink(Id("associations/l2cv"), localFunction.Id, "7"));
			userService.Verify(u => u.ChangeFunctionAssociation(user, localFunction, repository.Object, true));
			userService.Verify(u => u.ChangeFunctionAssociation(removedUser, localFunction, repository.Object, false));
		}

		/// <summary>
		/// Supplies a mock for every interface the registrations above leave open (Core's services).
		/// </summary>
		internal class MockSource : IRegistrationSource
		{
			public bool IsAdapterForIndividualComponents => false;

			public IEnumerable<IComponentRegistration> RegistrationsFor(Autofac.Core.Service service, Func<Autofac.Core.Service, IEnumerable<IComponentRegistration>> registrationAccessor)
			{
				if (!(service is TypedService typed) || !typed.ServiceType.IsInterface || registrationAccessor(service).Any()
					|| (typed.ServiceType.IsGenericType && typed.ServiceType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
					|| typed.ServiceType.Namespace.StartsWith("Autofac"))
				{
					return Enumerable.Empty<IComponentRegistration>();
				}

				return new[]
				{
					RegistrationBuilder.ForDelegate(typed.ServiceType, (c, p) => ((Mock)Activator.CreateInstance(typeof(Mock<>).MakeGenericType(typed.ServiceType))).Object)
						.As(service).SingleInstance().CreateRegistration()
				};
			}
		}
	}
}
