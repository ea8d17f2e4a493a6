using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Autofac;
using Autofac.Builder;
using Autofac.Features.Indexed;
using Moq;
using Prism.Events;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Commissioning.DualTec.ViewModels;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ContentComparison;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.DataMerge;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashComparison;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.HashTableCollection;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.PrioritizedData;
using Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.ProjectCollector;
using Selsatia.Sollemex.Core.Commissioning.Interfaces;
using Selsatia.Sollemex.Core.Commissioning.Services;
using Selsatia.Sollemex.Core.Commissioning.Services.CommissioningViewLock;
using Selsatia.Sollemex.Core.Commissioning.ViewModels;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Device;
using Selsatia.Sollemex.Core.Contracts.Discovery;
using Selsatia.Sollemex.Core.Contracts.GdsApi;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Core.Contracts.Projects.Export;
using Selsatia.Sollemex.Core.Contracts.Security;
using Selsatia.Sollemex.Core.GdsApi;
using Selsatia.Sollemex.Core.Discovery;
using Selsatia.Sollemex.Universal;
using Selsatia.Sollemex.Universal.Helper;
using Selsatia.Sollemex.Universal.Http;
using Selsatia.Sollemex.Universal.Infrastructure;
using Selsatia.Sollemex.Universal.Interfaces;
using Selsatia.Sollemex.Universal.Interfaces.Helper;
using SollemexDeviceStandIn;
using Xunit;
using IServiceObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IServiceObject;
using IIdObject = Selsatia.Sollemex.ConfigurationServiceClient.Contracts.IIdObject;
using IAssocEntry = Selsatia.Sollemex.Core.Contracts.Import.IAssocEntry;
using IViewSettingsRepository = Selsatia.Sollemex.Core.Contracts.IViewSettingsRepository;
using ICommissioningItemViewModel = Selsatia.Sollemex.Core.Commissioning.Interfaces.ICommissioningItemViewModel;

// Core's registry swaps the process-wide Basic authentication module while it loads, so the containers are built one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Selsatia.Sollemex.Core.Commissioning.Tests
{
	/// <summary>
	/// The commissioning jobs through the services as Core's and the commissioning module's registries wire
	/// them; what the shell and the other modules hand in is registered by the test.
	/// </summary>
	public class CommissioningTests
	{
		private const string BinaryEntry = "projects/$P/comprogrammingwizarddevicebinaries/$B.bin";

		private static IContainer Build(Action<ContainerBuilder> host = null)
		{
			var builder = new ContainerBuilder();
			builder.RegisterModule<CoreModuleRegistry>();
			// CommissioningModuleRegistry.Load registers the WPF commissioning popup, whose type Mono can't load: its merge
			// services are registered by the registry's own method, the Load lines the jobs need are replayed.
			typeof(CommissioningModuleRegistry).GetMethod("RegisterHashBasedMergeServices", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { builder });
			builder.RegisterType<EntryEncryptionService>().As<IEntryEncryptionService>();
			builder.RegisterType<CommissioningCryptoService>().As(CryptoService);
			builder.RegisterType<CommissioningViewModel.DiscoverDeviceHandler>().As<IDiscoverDeviceHandler>();
			builder.RegisterType<QueueHandler>().As<IQueueHandler>();
			builder.RegisterDecorator<QueueHandlerMultiDeviceCommissioningViewLockDecorator, IQueueHandler>();
			builder.RegisterType<MultiDeviceCommissioningViewLock>().As<IMultiDeviceCommissioningViewLock>().As<ICommissioningViewLock>().SingleInstance();
			// As the shell's bootstrapper (019 BootstrapperBase) registers them.
			builder.RegisterType<DotNet45Zip>().As<IZipFile>().UsingConstructor();
			builder.RegisterInstance(new EventAggregator()).As<IEventAggregator>();
			// The password of the opened project; the jobs here hand theirs in.
			builder.RegisterInstance(Mock.Of<IProjectPasswordService>());
			host?.Invoke(builder);
			return builder.Build(ContainerBuildOptions.IgnoreStartableComponents);
		}

		/// <summary>
		/// The project crypto service's interface is internal to Core's contracts.
		/// </summary>
		private static readonly Type CryptoService = typeof(IBinaryFileCryptographyService).Assembly.GetType("Selsatia.Sollemex.Core.Contracts.Commissioning.ICommissioningCryptoService");

		private static SecureString Password(string text)
		{
			var password = new SecureString();
			text.ToList().ForEach(password.AppendChar);
			return password;
		}

		private static MemoryStream Archive(string entryName, byte[] content)
		{
			var stream = new MemoryStream();
			using (var archive = new ZipArchive(stream, ZipArchiveMode.Create, true))
			using (var entryStream = archive.CreateEntry(entryName).Open())
			{
				entryStream.Write(content, 0, content.Length);
			}

			return stream;
		}

		private static byte[] ReadEntry(Stream stream, string entryName)
		{
			stream.Position = 0;
			using (var archive = new ZipArchive(stream, ZipArchiveMode.Read, true))
			using (var entryStream = archive.GetEntry(entryName).Open())
			using (var content = new MemoryStream())
			{
				entryStream.CopyTo(content);
				return content.ToArray();
			}
		}

		/// <summary>
		/// Calls the crypto service through its interface by reflection.
		/// </summary>
		private static (Exception Exception, Func<MemoryStream> GetResultStream) Crypt(IContainer container, string method, MemoryStream project, string password)
		{
			var result = CryptoService.GetMethod(method, new[] { typeof(MemoryStream), typeof(SecureString) }).Invoke(container.Resolve(CryptoService), new object[] { project, Password(password) });
			var resultType = CryptoService.Assembly.GetType("Selsatia.Sollemex.Core.Contracts.Commissioning.ICommissioningCryptoResult");
			return ((Exception)resultType.GetProperty("Exception").GetValue(result),
				() => (MemoryStream)resultType.GetMethod("GetResultStream").Invoke(result, null));
		}

		/// <summary>
		/// The project sent to a device has its device binaries encrypted with the project password; decrypting
		/// with that password restores them.
		/// </summary>
		[Fact]
		public void Crypto_EncryptedProject_DecryptsWithItsPasswordToTheOriginalBinaries()
		{
			using (var container = Build())
			{
				var binary = Encoding.UTF8.GetBytes("parameters of the device");

				var encrypted = Crypt(container, "Encrypt", Archive(BinaryEntry, binary), "secret").GetResultStream();
				var encryptedBinary = ReadEntry(encrypted, BinaryEntry);
				var decrypted = Crypt(container, "Decrypt", encrypted, "secret").GetResultStream();

				Assert.NotEqual(binary, encryptedBinary);
				Assert.Equal(binary, ReadEntry(decrypted, BinaryEntry));
			}
		}

		/// <summary>
		/// Error path: a wrong password is refused; the result carries the failure and hands out no project.
		/// </summary>
		[Fact]
		public void Crypto_WrongPassword_IsRefused()
		{
			using (var container = Build())
			{
				var encrypted = Crypt(container, "Encrypt", Archive(BinaryEntry, Encoding.UTF8.GetBytes("parameters of the device")), "secret").GetResultStream();

				var result = Crypt(container, "Decrypt", encrypted, "wrong");

				Assert.NotNull(result.Exception);
				Assert.ThrowsAny<Exception>(() => result.GetResultStream());
			}
		}

		/// <summary>
		/// Exporting the opened project to a device stores it, with its binaries decrypted by the project password,
		/// in the backup of the device the discovery found. Core's device connection (StatefulDeviceConnection) observes
		/// its state through WPF's PropertyChangedEventManager, which Mono leaves unimplemented: in its place the pool hands
		/// out a connection that saves the project as it does, through Core's device data storage.
		/// </summary>
		[Fact]
		public async Task Export_StoresTheProjectDecryptedOnTheDevice()
		{
			var binary = Encoding.UTF8.GetBytes("parameters of the device");
			var project = Mock.Of<IProjectModel>();
			var device = Mock.Of<IPhysicalDeviceModel>(model => model.DeviceId == "d1");
			var export = new Mock<IProjectExportService>();
			using (var http = new HttpDevice())
			using (var container = Build(host =>
			{
				host.RegisterType<ExportProjectToDeviceOperation>().As<Contracts.Commissioning.IExportProjectToDeviceOperation>();
				host.RegisterInstance(export.Object);
				host.RegisterInstance(Mock.Of<ICurrentProjectProvider>(provider => provider.GetCurrentOpenedProject() == project));
				host.RegisterInstance(Mock.Of<IProjectPasswordService>(passwords => passwords.GetCachedPassword() == Password("secret")));
				host.RegisterInstance(Mock.Of<IApplicationSettings>(settings => settings.IgnoreProxyForDeviceCommunication));
				host.Register(context =>
				{
					var storage = context.Resolve<Core.Interfaces.DeviceDataStorage.IDeviceDataStorageService>();
					var connection = new Mock<IStatefulDeviceConnection>();
					connection.Setup(c => c.SaveProject(It.IsAny<IPhysicalDeviceModel>(), It.IsAny<Stream>(), It.IsAny<CancellationToken>()))
						.Returns(async (IPhysicalDeviceModel model, Stream content, CancellationToken token) => new ConnectionCommandResult<HttpClientResult>(await storage.SaveProject(model, content, token)));
					return connection.Object;
				});
			}))
			{
				http.Start();
				container.Resolve<IDictionary<string, IDiscoveredDeviceModel>>().Add("d1", new DiscoveredDeviceModel("d1", "device", null, IPAddress.Loopback, "Device",
					new Version(2, 0), http.ServiceUri.ToString(), null, "model", "1", new HealthStates(), null, null, null));
				var encrypted = Crypt(container, "Encrypt", Archive(BinaryEntry, binary), "secret").GetResultStream();
				export.Setup(e => e.ExportStreamAsync(project)).ReturnsAsync(Mock.Of<IStream>(stream => stream.ToMemoryStream() == encrypted));

				var result = await container.Resolve<Contracts.Commissioning.IExportProjectToDeviceOperation>().SaveProject(device, CancellationToken.None);

				Assert.Equal(ErrorLevel.Information, result.Result.Level);
				Assert.Equal(binary, ReadEntry(new MemoryStream(http.GetStoredFile("project1.obvobex")), BinaryEntry));
			}
		}

		private static IHashTable Hashes(params (string Path, string Hash)[] entries)
		{
			var table = new HashTable();
			entries.ToList().ForEach(entry => table.Add(KeyFactory.Create(entry.Path), entry.Hash));
			return table;
		}

		/// <summary>
		/// The device's project is compared with the project and the last commissioning by hashes: a change made
		/// on the device alone is the device's, a change on both sides a conflict, an entity only the device has is
		/// added by it, one it no longer has and the project left unchanged is deleted by it.
		/// </summary>
		[Fact]
		public void HashMerge_ThreeWayComparison_TellsDeviceChangesFromConflicts()
		{
			using (var container = Build())
			{
				var projects = new Mock<IProjectZipCollectorResult>();
				projects.Setup(p => p.HasProject).Returns(true);
				var hashes = new Mock<IHashTableCollectorResult>();
				hashes.Setup(h => h.GetLastCommissioningHash).Returns(Hashes(("projects/$P/devices/$changed.xml", "1"), ("projects/$P/devices/$both.xml", "1"), ("projects/$P/devices/$gone.xml", "1"), ("projects/$P/devices/$same.xml", "1")));
				hashes.Setup(h => h.GetRunningDeviceProjectHash).Returns(Hashes(("projects/$P/devices/$changed.xml", "2"), ("projects/$P/devices/$both.xml", "2"), ("projects/$P/devices/$same.xml", "1"), ("projects/$P/devices/$new.xml", "1")));
				hashes.Setup(h => h.GetCurrentObvobexProjectHash).Returns(Hashes(("projects/$P/devices/$changed.xml", "1"), ("projects/$P/devices/$both.xml", "3"), ("projects/$P/devices/$gone.xml", "1"), ("projects/$P/devices/$same.xml", "4")));

				var modifications = container.Resolve<ICommissioningHashComparer>().CompareHashTables(projects.Object, hashes.Object).EntityModifications
					.ToDictionary(pair => pair.Key.Id, pair => pair.Value);

				Assert.Equal(EntityModification.ChangedByGds, modifications["changed"]);
				Assert.Equal(EntityModification.ChangeConflict, modifications["both"]);
				Assert.Equal(EntityModification.DeletedByGds, modifications["gone"]);
				Assert.Equal(EntityModification.NoGdsModification, modifications["same"]);
				Assert.Equal(EntityModification.AddedByGds, modifications["new"]);
			}
		}

		/// <summary>
		/// An association of the device's project renamed by the merge (its channel id replaced) is found and
		/// removed by its new key.
		/// </summary>
		[Fact]
		public void HashMerge_RenamedAssociation_IsRemovedByItsNewKey()
		{
			using (var container = Build())
			{
				const string association = "projects/$P/channels/$c1/functionid/$a1.assoc";
				var content = Encoding.UTF8.GetBytes("<Association uaid=\"functionid\" uid=\"a1\" removable=\"true\" xmlns=\"http://service.schema.selsatia.de/configuration\" />");
				var entries = container.Resolve<Func<MemoryStream, string, IEntries>>()(Archive(association, content), "device");

				entries.UpdateAndReplaceKey(association, "$c1", "$c2");
				entries.Remove(KeyFactory.Create("projects/$P/channels/$c2/functionid/$a1.assoc"));

				Assert.Empty(entries.Entries);
			}
		}

		/// <summary>
		/// An association the device added since the last commissioning is added to the project, one it deleted is
		/// deleted; the project's own association changes need no merge action.
		/// </summary>
		[Fact]
		public void HashMerge_DeviceAssociationChanges_BecomeMergeActions()
		{
			using (var container = Build())
			{
				IEnumerable<IAssocEntry> Associations(params string[] ids) => ids.SelectMany(id => container.Resolve<Func<MemoryStream, string, IEntries>>()(Archive($"projects/$P/channels/$c1/functionid/${id}.assoc",
					Encoding.UTF8.GetBytes($"<Association uaid=\"functionid\" uid=\"{id}\" removable=\"true\" xmlns=\"http://service.schema.selsatia.de/configuration\"><End href=\"projects/$P/channels/$c1\" cat=\"channels\" uid=\"c1\" /><End href=\"projects/$P/functions/${id}\" cat=\"functions\" uid=\"{id}\" /></Association>")), id).ImportEntries.OfType<IAssocEntry>()).ToList();
				var projects = new Mock<IProjectZipCollectorResult>();
				projects.Setup(p => p.HasProject).Returns(true);
				var hashes = new Mock<IHashTableCollectorResult>();
				hashes.Setup(h => h.GetLastCommissioningHash).Returns(Hashes());
				hashes.Setup(h => h.GetRunningDeviceProjectHash).Returns(Hashes());
				hashes.Setup(h => h.GetCurrentObvobexProjectHash).Returns(Hashes());
				var snapshots = container.Resolve<ISnapshotServiceFactory>().Create(Associations("kept", "deviceNew", "projectGone"), Associations("kept", "deviceGone", "projectNew"), Associations("kept", "deviceGone", "projectGone"));

				var firstStage = container.Resolve<IEntryComparer>().Create(projects.Object, hashes.Object, snapshots);
				var actions = new ContentComparer(null, null).CompareHashMismatches(projects.Object, hashes.Object, firstStage, null).MergeActions;

				Assert.Equal(new[] { $"{ActionType.DeleteAssoc} deviceGone", $"{ActionType.AddAssoc} deviceNew" }, actions.Select(action => $"{action.ActionType} {action.Key.Id}"));
			}
		}

		/// <summary>
		/// An association the device added but the merge took out of the device's project again (the user kept the
		/// project's associations) is not added, and the merge goes on.
		/// </summary>
		[Fact]
		public async Task HashMerge_AssociationTakenOutOfTheDeviceProject_IsNotAdded()
		{
			using (var container = Build())
			{
				// The device's project no longer holds the association.
				var deviceProject = Mock.Of<IDeviceRepository>(device => device.GetAssociationAsync(It.IsAny<IKey>()) == Task.FromResult<IKeyedAssociationLink>(null));
				container.Resolve<IExecutionScope>().Register(Mock.Of<IRepository>()).Register(deviceProject).Register(Mock.Of<IMergeActionReadonlyList>());
				var addition = Mock.Of<IMergeOperation>(operation => operation.ActionType == ActionType.AddAssoc && operation.Id == KeyFactory.Create("projects/$P/channels/$c1/functionid/$a1.assoc"));

				Assert.False(await container.Resolve<IIndex<ActionType, IMergeQualifier>>()[ActionType.AddAssoc].CanExecute(addition));
			}
		}

		private static PrioritizedDataPatcher.IResult Changes(bool userDataConflict = false, bool obvobexUserData = false, bool gdsPrioritizedOnObvobex = false, bool gdsPrioritizedOnGds = false)
		{
			return Mock.Of<PrioritizedDataPatcher.IResult>(changes => changes.UserDataConflict == userDataConflict && changes.ObvobexUserDataChange == obvobexUserData
				&& changes.GdsPrioritizedDataChangeOnObvobexSide == gdsPrioritizedOnObvobex && changes.GdsPrioritizedDataChangeOnGdsSide == gdsPrioritizedOnGds);
		}

		/// <summary>
		/// Priority rules: system data always comes from the project; user data of a conflict only when the
		/// user keeps the device's data (the conflict then goes); the project's GDS-prioritized data only when the device
		/// did not change it too.
		/// </summary>
		[Fact]
		public void HashMerge_PriorityRules_DecideWhichDataTheMergeTakes()
		{
			var decision = UserDecision.KeepObvobex;
			var decisionController = new Mock<IDecisionController>();
			decisionController.Setup(d => d.GetUserDecision()).Returns(() => decision);
			using (var container = Build(host => host.RegisterInstance(decisionController.Object)))
			{
				var actions = container.Resolve<IActionFactory>();

				var conflictKeptByProject = actions.Create(Changes(userDataConflict: true));
				decision = UserDecision.KeepDevice;
				var conflictKeptByDevice = actions.Create(Changes(userDataConflict: true));
				var projectChange = actions.Create(Changes(obvobexUserData: true, gdsPrioritizedOnObvobex: true));
				var changedOnBothSides = actions.Create(Changes(gdsPrioritizedOnObvobex: true, gdsPrioritizedOnGds: true));

				Assert.Equal(PrioritizedDataPatcher.ActionEnum.ReplaceObvobexSystemData, conflictKeptByProject);
				Assert.Equal(PrioritizedDataPatcher.ActionEnum.ReplaceObvobexSystemData | PrioritizedDataPatcher.ActionEnum.ReplaceUserData | PrioritizedDataPatcher.ActionEnum.RemoveConflict, conflictKeptByDevice);
				Assert.Equal(PrioritizedDataPatcher.ActionEnum.ReplaceObvobexSystemData | PrioritizedDataPatcher.ActionEnum.ReplaceUserData | PrioritizedDataPatcher.ActionEnum.RemoveConflict | PrioritizedDataPatcher.ActionEnum.ReplaceGdsPrioritizedData, projectChange);
				Assert.Equal(PrioritizedDataPatcher.ActionEnum.ReplaceObvobexSystemData | PrioritizedDataPatcher.ActionEnum.RemoveConflict, changedOnBothSides);
			}
		}

		private static Mock<ICommissioningItemViewModel> QueuedDevice(string id, string deviceId)
		{
			var device = Mock.Of<IPhysicalDeviceModel>(model => model.Id == new IdObject($"projects/$P/devices/${id}") && model.DeviceId == deviceId && model.EntityName == id);
			var item = new Mock<ICommissioningItemViewModel>();
			item.Setup(i => i.GetModel<IPhysicalDeviceModel>()).Returns(device);
			item.Setup(i => i.StartCommissioning()).ReturnsAsync(ResultLevel.Success);
			return item;
		}

		/// <summary>
		/// The popup's queue transfers to one device after another; a device deleted since it was queued is
		/// skipped with a message, and the queue reports itself empty at the end.
		/// </summary>
		[Fact]
		public async Task Popup_Queue_SkipsADeletedDeviceAndCommissionsTheNext()
		{
			var repository = new Mock<IRepository>();
			repository.Setup(r => r.GetById<IServiceObject>(It.Is<IIdObject>(id => id.Id == "kept"))).Returns(Mock.Of<IServiceObject>());
			var repositories = Mock.Of<IRepositoryFactory>(factory => factory.CreateRepository() == repository.Object);
			var connections = Mock.Of<IStatefulConnectionPool>(pool => pool.GetConnection(It.IsAny<string>()) == Mock.Of<IStatefulDeviceConnection>());
			var messages = new List<string>();
			var emptied = 0;
			using (var container = Build(host =>
			{
				host.RegisterInstance(repositories);
				host.RegisterInstance(connections);
			}))
			{
				var events = container.Resolve<IEventAggregator>();
				events.GetEvent<SetInfoMessageEvent>().Subscribe(message => messages.Add(message.InfoMessage));
				events.GetEvent<CommissioningQueueEmptyEvent>().Subscribe(() => emptied++);
				var deleted = QueuedDevice("deleted", "d1");
				var kept = QueuedDevice("kept", "d2");
				var queue = container.Resolve<IQueueHandler>();

				queue.QueueItems.Enqueue(deleted.Object);
				await queue.Enqueue(kept.Object);

				deleted.Verify(i => i.StartCommissioning(), Times.Never);
				kept.Verify(i => i.StartCommissioning(), Times.Once);
				repository.Verify(r => r.SaveChanges(), Times.Once);
				Assert.Contains(messages, message => message.Contains("deleted"));
				Assert.True(emptied > 0);
				Assert.Null(queue.CurrentItem);
			}
		}

		/// <summary>
		/// Devices queued while the queue still checks another one are commissioned one after another: the next
		/// waits until the running one is done.
		/// </summary>
		[Fact]
		public async Task Popup_Queue_DevicesQueuedDuringACheckRunOneAtATime()
		{
			var repository = new Mock<IRepository>();
			var repositories = Mock.Of<IRepositoryFactory>(factory => factory.CreateRepository() == repository.Object);
			var connections = Mock.Of<IStatefulConnectionPool>(pool => pool.GetConnection(It.IsAny<string>()) == Mock.Of<IStatefulDeviceConnection>());
			using (var container = Build(host =>
			{
				host.RegisterInstance(repositories);
				host.RegisterInstance(connections);
			}))
			{
				var queue = container.Resolve<IQueueHandler>();
				var deleted = QueuedDevice("deleted", "d1");
				var second = QueuedDevice("second", "d2");
				var third = QueuedDevice("third", "d3");
				var secondRunning = new TaskCompletionSource<ResultLevel>();
				second.Setup(i => i.StartCommissioning()).Returns(secondRunning.Task);
				var thirdStarted = false;
				third.Setup(i => i.StartCommissioning()).Callback(() => thirdStarted = true).ReturnsAsync(ResultLevel.Success);
				repository.Setup(r => r.GetById<IServiceObject>(It.Is<IIdObject>(id => id.Id != "deleted"))).Returns(Mock.Of<IServiceObject>());
				// The user queues two more devices while the queue checks the first one, which was deleted meanwhile.
				repository.Setup(r => r.GetById<IServiceObject>(It.Is<IIdObject>(id => id.Id == "deleted"))).Returns(() =>
				{
					queue.Enqueue(second.Object);
					queue.Enqueue(third.Object);
					return null;
				});

				var drained = queue.Enqueue(deleted.Object);
				var thirdStartedWhileSecondRan = thirdStarted;
				secondRunning.SetResult(ResultLevel.Success);
				await drained;

				Assert.False(thirdStartedWhileSecondRan);
				second.Verify(i => i.StartCommissioning(), Times.Once);
				third.Verify(i => i.StartCommissioning(), Times.Once);
			}
		}

		/// <summary>
		/// Searching a device of the popup asks the discovery for the device's address and spins until the timer
		/// ticks.
		/// </summary>
		[Fact]
		public void Popup_SearchDevice_DiscoversTheDevicesAddressAndSpinsUntilTheTimerTicks()
		{
			var discovery = new Mock<IDeviceDiscoveryService>();
			var timer = new Mock<IDispatcherTimerWrapper>();
			using (var container = Build(host =>
			{
				host.RegisterInstance(discovery.Object);
				host.RegisterInstance(timer.Object);
			}))
			{
				var device = Mock.Of<IPhysicalDeviceModel>(model => model.IpConfiguration.IpAddress == "192.0.2.7");
				var search = container.Resolve<Func<IPhysicalDeviceModel, IDiscoverDeviceHandler>>()(device);

				search.SearchForDeviceCommand.Execute(null);
				var spinning = search.Spinning;
				timer.Raise(t => t.Tick += null, EventArgs.Empty);

				discovery.Verify(d => d.Discover(IPAddress.Parse("192.0.2.7")));
				Assert.True(spinning);
				Assert.False(search.Spinning);
			}
		}

		/// <summary>
		/// The DualTec detach dialog is not shown again once the user ticked "do not show again". (Showing it
		/// goes through the shell's WPF dialog service, which Mono can't load.)
		/// </summary>
		[Fact]
		public async Task DualTecDetachDialog_TickedDoNotShowAgain_ShowsNoDialog()
		{
			var settings = new Mock<IViewSettingsRepository>();
			settings.Setup(s => s.GetWithPersistence<bool>(DualTecDetachDialogViewModel.DoNotShowDualTecDetachDialogSetting)).Returns(true);
			var dialog = new DualTecDetachDialogViewModel(null, settings.Object);

			await dialog.ShowIfNecessary();

			Assert.True(dialog.DoNotShowAgain);
			settings.Verify(s => s.SetWithPersistence(It.IsAny<string>(), It.IsAny<bool>()), Times.Never);
		}
	}
}
