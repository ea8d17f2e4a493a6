using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Autofac;
using Moq;
using Selsatia.Sollemex.ConfigurationServiceClient.Contracts;
using Selsatia.Sollemex.Core.Contracts;
using Selsatia.Sollemex.Core.Contracts.Commissioning;
using Selsatia.Sollemex.Core.Contracts.Projects;
using Selsatia.Sollemex.Universal.Interfaces.Core;
using Selsatia.Sollemex.Universal.Types;
using Sollemex.Tests.Shared;
using Xunit;

namespace Selsatia.Sollemex.Core.Commissioning.Tests
{
	/// <summary>
	/// The commissioning's snapshot of a device on a project of the configuration service that the host manager starts on this
	/// machine, through the snapshot persistence service as CommissioningModuleRegistry registers it.
	/// </summary>
	public class SnapshotOnTheServiceTests
	{
		/// <summary>
		/// The project sent to a device is kept as the device's snapshot, the snapshot then marked with the upload's and the
		/// snapshot's guids (as the commissioning steps do); the project opened again finds the snapshot and its project zip.
		/// </summary>
		[Fact]
		public async Task CommissionedDevicesSnapshot_IsStoredWithItsProjectZipAndReadBack()
		{
			Core.Ui.Tests.HostManagerOnThisMachine.Start("snapshot");
			var settings = new Mock<ISettingsModel>().SetupAllProperties();
			settings.Object.UserName = "test";
			var opened = new Mock<ICurrentProjectProvider>();
			var container = Build(settings.Object, opened.Object);
			var projectId = ProjectOnTheService.Create(container, settings.Object, "LogicEditorSettings");
			var project = Mock.Of<IProjectModel>(p => p.Id == new IdObject("projects/$" + projectId, projectId));
			opened.Setup(p => p.GetCurrentProjectId()).Returns(project.Id);
			opened.Setup(p => p.GetCurrentOpenedProject()).Returns(project);
			var zip = new byte[] { 80, 75, 5, 6, 1, 2, 3 };

			using (var repository = ProjectOnTheService.RepositoryWithNewItems(container))
			{
				await container.Resolve<ISnapshotPersistenceService>().UpdateSnapshots(new MemoryStream(zip), "device-1", repository);
				repository.SaveChanges(false);
			}

			using (var repository = ProjectOnTheService.RepositoryWithNewItems(container))
			{
				container.Resolve<ISnapshotPersistenceService>().UpdateSnapshotModel("device-1", "upload-1", "snapshot-1", repository);
				repository.SaveChanges(false);
			}

			var reopened = Build(settings.Object, opened.Object);
			using (var repository = ProjectOnTheService.RepositoryWithNewItems(reopened))
			{
				var snapshots = reopened.Resolve<ISnapshotPersistenceService>();
				var snapshot = snapshots.GetSnapshot("device-1", repository);
				Assert.Equal("upload-1", snapshot.CommissioningUploadGuid);
				Assert.Equal("snapshot-1", snapshot.CommissioningSnapshotGuid);
				Assert.False(snapshot.LastCommissioningInconclusive);
				var stored = new MemoryStream();
				snapshots.GetLastCommissioningProjectZip("device-1", repository).CopyTo(stored);
				Assert.Equal(zip, stored.ToArray());
			}
		}

		/// <summary>
		/// The client and Core as the program registers them, the snapshot model, its parser and the persistence service as
		/// CommissioningModuleRegistry registers them (its Load names WPF views), and the opened project.
		/// </summary>
		private static IContainer Build(ISettingsModel settings, ICurrentProjectProvider opened)
		{
			var builder = ProjectOnTheService.ClientAndCore(settings);
			var snapshotModel = typeof(SnapshotPersistenceService).Assembly.GetType("Selsatia.Sollemex.Core.Commissioning.HashBasedMerge.CommissioningSnapshotModel", true);
			builder.RegisterType(snapshotModel).As<ICommissioningSnapshotModel>().As<IServiceObject>();
			builder.RegisterType<HashBasedMerge.CommissioningSnapshotModelParser>().As<IEntityParser>()
				.WithMetadata<ParserMetaData>(m => { m.For(s => s.Category, EntityType.CommissioningSnapshot); m.For(s => s.Model, snapshotModel); });
			builder.RegisterType<SnapshotPersistenceService>().As<ISnapshotPersistenceService>();
			builder.RegisterInstance(opened);
			return builder.Build(Autofac.Builder.ContainerBuildOptions.IgnoreStartableComponents);
		}
	}
}
